/// <summary>Logical group of targets for a networked event.</summary>
public enum ReceiverGroup : byte
{
    /// <summary>
    /// Others is 0, so default(ReceiverGroup) targets Others, not All.
    /// </summary>
    Others = 0,
    All = 1,
    MasterClient = 2,
}
