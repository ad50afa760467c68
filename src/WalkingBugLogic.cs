/// <summary>
/// The row form of GP writes. GP bits are a grid of rows of ten: bit row * 10 + column.
/// </summary>
public class WalkingBugLogic
{
    /// <summary>
    /// Sets the ten bits of the row; rows past the end of bits change nothing.
    /// </summary>
    public void SetRowBits(bool[] bits, int row)
    {
        for (int i = row * 10; i < row * 10 + 10 && i < bits.Length; i++)
        {
            bits[i] = true;
        }
    }
}
