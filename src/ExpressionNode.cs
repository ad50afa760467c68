/// <summary>
/// Syntax node pairing a source expression with its parent node.
/// </summary>
public sealed class ExpressionNode : Jint.Parser.Ast.SyntaxNode
{
    public Jint.Parser.Ast.Expression SourceExpression;
    public Jint.Parser.Ast.SyntaxNode Parent;
}
