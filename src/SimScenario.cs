using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The goals of a run and what the recorder asks the puzzle to show. The network data gives no
/// host labels and nothing extra to draw.
/// </summary>
public class SimScenario
{
    public bool PauseRequested;

    private readonly Sim sim;

    private readonly List<SimRequiredFile> requiredFiles;

    public SimScenario(Sim sim, List<SimRequiredFile> requiredFiles)
    {
        this.sim = sim;
        this.requiredFiles = requiredFiles;
    }

    /// <summary>
    /// Won when every required file lies in its host with the desired contents and no exa is
    /// left.
    /// </summary>
    public bool IsWon()
    {
        var report = new List<DiffReportEntry>();
        foreach (SimRequiredFile required in this.requiredFiles)
        {
            Maybe<SimEntity> found = Utility.FindFirst(required.Host.GetEntities(), e => e.GetId() == EntityID.MovableFile(required.Id));
            if (!found.HasValue())
            {
                report.Add(DiffReportEntry.FileIsMissing(required.Host, required));
                continue;
            }

            var file = (SimFile)found.GetValue();
            if (ExaValue.AreListsEqual(file.data, required.Contents))
            {
                report.Add(DiffReportEntry.FileIsCorrect(required.Host, file));
            }
            else
            {
                report.Add(DiffReportEntry.FileHasWrongContents(required.Host, file, required.Contents));
            }
        }

        foreach (SimExa exa in this.sim.Entities.OfType<SimExa>().Where(e => !e.HasLeft))
        {
            report.Add(DiffReportEntry.ExaShouldNotExist(exa));
        }

        return report.All(entry => entry.IsFileCorrect());
    }

    public void Update(float ticksPerSecond, float delta, bool a)
    {
    }

    public Maybe<string> GetHostLabel(SimHost host, bool a) => EmptyHolder.None;

    /// <summary>
    /// The value of the host's word label named after the register.
    /// </summary>
    public ExaValue GetRegisterValue(SimRegister register, bool a, Team team, bool b)
    {
        return register.Host.vars.First(label => label.id == register.Name).value;
    }

    public void DrawBackground(float delta, bool a)
    {
    }

    public void DrawForeground(float delta, bool a)
    {
    }

    public void DrawOverlay(float delta, bool a)
    {
    }
}
