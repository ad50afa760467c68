using System.Collections.Generic;

/// <summary>
/// What one cycle of the simulation did.
/// </summary>
public class StepResult
{
    public List<ExaAction> Actions = new List<ExaAction>();
}
