/// <summary>
/// High level connection state of the client.
/// </summary>
public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    /// <summary>
    /// Values run from 0 to 4 in declaration order, so Disconnected is the default value.
    /// </summary>
    InitializingApplication,
}
