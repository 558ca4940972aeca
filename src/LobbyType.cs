/// <summary>
/// Per-Lobby flag that defines its behaviour.
/// </summary>
public enum LobbyType : byte
{
    /// <summary>
    /// No member has value 1, so casting byte 1 yields an unnamed value.
    /// </summary>
    Default = 0, // "catalog" lobby. the only original Lobby type
    SqlLobby = 2,       // supports SQL-like filter when joining random rooms
    AsyncRandomLobby = 3, // "async random" lobby. the server sends random rooms (without any subscription/updates)
}
