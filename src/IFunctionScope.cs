public interface IFunctionScope
{
}
