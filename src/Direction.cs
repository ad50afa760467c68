/// <summary>
/// Names an edge of a rectangle, as Bounds2.GetEdgePosition takes; Top is its one member.
/// </summary>
public enum Direction
{
    Top
}
