/// <summary>
/// The registers of an exa.
/// </summary>
public enum Register
{
    X,
    T,
    M,
    F,
    GX,
    GY,
    GZ,
    GP,
    CO,
    CI
}
