/// <summary>Defines the authentication modes for %Photon.</summary>
public enum AuthModeOption
{
    /// <summary>
    /// Default option for all Photon Clients: Authenticate while connecting to the Master Server, re-authenticate when switching to the Game Server.
    /// </summary>
    Auth,

    /// <summary>
    /// Authenticate once to connect to the given server. Other servers must trust the validity of the authentication ticket.
    /// </summary>
    AuthOnce,
	/// <summary>
	/// Members have no explicit values, so this is 2 and inserting members above it shifts it.
	/// </summary>
	AuthOnceWss
}
