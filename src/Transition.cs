/*
 * Data for one transition: a duration, transform and progress callbacks, and an optional sound.
 */
using System;

public sealed class Transition
{
    public float Duration = 0.0f;
    public Func<float, Matrix4> TransformAt = null;
    public Action<float> OnProgress = null;
    public Maybe<Sound> Cue;
}
