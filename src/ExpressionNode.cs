public sealed class ExpressionNode : so
{
    public Jint.Parser.Ast.Expression SourceExpression;
    public so Parent;
}
