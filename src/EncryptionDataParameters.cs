/// <summary>
/// Defines the keys available for the encryption data parameters.
/// </summary>
public static class EncryptionDataParameters
{
    /// <summary>
    /// (byte)0 - Defines the EncryptionMode as a byte.
    /// </summary>
    public const byte Mode = 0;

    /// <summary>
    /// (byte)1 - First server-derived parameter.
    /// </summary>
    public const byte Secret1 = 1;

    /// <summary>
    /// (byte)2 - Other server-derived parameter.
    /// </summary>
    public const byte Secret2 = 2;
}
