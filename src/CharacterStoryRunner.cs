/// <summary>
/// Reads word labels for OperandAccessor.
/// </summary>
public class CharacterStoryRunner
{
    /// <summary>
    /// The label's value. The flags change nothing for the labels of this network.
    /// </summary>
    public ExaValue ReadWordLabel(Label label, bool a, bool showEntLabels, bool b)
    {
        return label.value;
    }
}
