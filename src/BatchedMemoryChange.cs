/// <summary>
/// A label write queued until the end of the cycle.
/// </summary>
public class BatchedMemoryChange
{
    private readonly Label label;

    private readonly ExaValue value;

    /// <summary>
    /// The writing exa is not kept: a crashed exa queues nothing, as its writes are dropped.
    /// </summary>
    public BatchedMemoryChange(Label label, ExaValue value, SimExa exa)
    {
        this.label = label;
        this.value = value;
    }

    /// <summary>
    /// Stores the value and unlocks the label.
    /// </summary>
    public void Apply()
    {
        this.label.value = this.value;
        this.label.locked = false;
    }
}
