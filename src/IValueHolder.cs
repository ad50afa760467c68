using Jint.Native;

/// <summary>
/// Something that holds a script value of some kind.
/// </summary>
public interface IValueHolder
{
    ValueKind GetKind();

    JsValue GetTarget();
}
