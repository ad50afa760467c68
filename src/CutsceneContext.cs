/*
 * Declares two statement node types that expose plain public fields.
 */
using Jint.Parser.Ast;

public sealed class IdentifierNode : JsStatement
{
    public Identifier Name;
    public JsScope Scope;
}

public sealed class ExpressionNode2 : JsStatement
{
    public Expression Target;
    public JsStatement Body;
}
