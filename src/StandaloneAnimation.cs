/// <summary>
/// A frame animation drawn at Start over the network, FramesToSkip ticks late.
/// </summary>
public class StandaloneAnimation
{
    public Texture[] Frames;

    public Vector2 Start;

    public bool Loop;

    public int FramesToSkip;

    public float Time;

    public float Scale;
}
