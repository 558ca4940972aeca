/// <summary>
/// Defines the method that must be implemented to make the class observable.
/// </summary>
public interface IPunObservable
{
    /// <summary>
    /// While observed, data sent via the stream is written and received by this function.
    /// </summary>
    void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info);
}
