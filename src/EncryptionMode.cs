/// <summary>
/// Used to define the kind of data communication encryption to be used.
/// </summary>
public enum EncryptionMode
{
    /// <summary>
    /// Default encryption of Photon.
    /// </summary>
    PayloadEncryption = 0,

    /// <summary>
    /// Option to use encryption on datagrams.
    /// </summary>
    DatagramEncryption = 10,
}
