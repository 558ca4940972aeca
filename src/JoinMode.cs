/// <summary>Options how to join a room.</summary>
/// <remarks>Can be sent in as byte by implementations that don't use the enum directly.</remarks>
public enum JoinMode : byte
{
    /// <summary>
    /// Explicit values keep the byte form stable, since callers may send these as plain bytes.
    /// </summary>
    Default = 0,
    CreateIfNotExists = 1,
    JoinOrRejoin = 2,
    RejoinOnly = 3,
}
