using Jint.Parser.Ast;

/// <summary>
/// Base of the script statements that this game adds to the syntax tree.
/// </summary>
public class JsStatement : Statement
{
}
