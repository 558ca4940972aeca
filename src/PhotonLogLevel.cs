/// <summary>
/// Defines how much logging is done by Photon.
/// </summary>
public enum PhotonLogLevel
{
    /// <summary>
    /// Only errors are logged.
    /// </summary>
    ErrorsOnly,

    /// <summary>
    /// The client logs more about states and operations.
    /// </summary>
    Informational,

    /// <summary>
    /// Every operation, response and important state gets logged.
    /// </summary>
    Full
}
