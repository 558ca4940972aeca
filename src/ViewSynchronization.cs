/// <summary>Options to define how Transform synchronization is handled.</summary>
public enum ViewSynchronization
{
    /// <summary>
    /// Off is 0, so an unset setting leaves synchronization off.
    /// </summary>
    Off, ReliableDeltaCompressed, Unreliable, UnreliableOnChange,
}
