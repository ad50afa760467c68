/// <summary>
/// Something drawn in the network in depth order.
/// </summary>
public interface INetworkDrawable
{
    /// <summary>
    /// Greater depths are drawn first.
    /// </summary>
    float GetDepth();
}
