/// <summary>
/// One exa acting on the network in a cycle (KILL), with the exa it hit, if any.
/// </summary>
public class ExaAction
{
    public SimExa Exa;

    public Maybe<SimExa> Target;
}
