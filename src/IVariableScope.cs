public interface IVariableScope
{
}
