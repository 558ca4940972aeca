/// <summary>
/// Internally used to specify which server a client connects to.
/// </summary>
public enum ServerConnection {
    /// <summary>
    /// Implicit values run from 0 to 2, so MasterServer is the default.
    /// </summary>
    MasterServer,
    GameServer,
    NameServer,
}
