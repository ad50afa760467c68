using Jint;
using Jint.Native.Object;

/// <summary>
/// A script object whose class name the subclass gives.
/// </summary>
public class ScriptObject : ObjectInstance
{
    public ScriptObject(Engine engine) : base(engine)
    {
    }

    public virtual string ClassName => base.Class;

    public override string Class => this.ClassName;
}
