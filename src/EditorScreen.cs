/// <summary>
/// What other screens take from the solution editor: the tile size of its isometric grid, the
/// transforms that lay text along the grid, and how high an exa's head sits for each facing.
/// </summary>
public static class EditorScreen
{
    /// <summary>
    /// Text along the grid's y axis, reading down the screen to the right.
    /// </summary>
    public static Matrix4 ViewDown = new Matrix4(0.866f, -0.5f, 0f, 0f, 0.866f, 0.5f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);

    /// <summary>
    /// Text along the grid's x axis, lying on the grid.
    /// </summary>
    public static Matrix4 ViewRight = new Matrix4(0.866f, 0.5f, 0f, 0f, -0.866f, 0.5f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);

    /// <summary>
    /// Text along the grid's x axis, standing upright.
    /// </summary>
    public static Matrix4 ViewLeft = new Matrix4(0.866f, 0.5f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);

    /// <summary>
    /// Text along the grid's y axis, standing upright.
    /// </summary>
    public static Matrix4 ViewUp = new Matrix4(0.866f, -0.5f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f);

    /// <summary>
    /// A tile's width and height on screen: a grid step rises at 30 degrees, as the link
    /// connectors' offsets do.
    /// </summary>
    public static Vector2 TileSize = new Vector2(184f, 106f);

    /// <summary>
    /// How much higher the eyes and messages sit for facings 0 to 4: as much as the name label
    /// moves up for facings 3 and 4.
    /// </summary>
    public static float[] FacingHeights = { 0f, 0f, 0f, 7f, 19f };
}
