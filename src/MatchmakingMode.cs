/// <summary>Used to define the intended behavior of server-side matchmaking when random rooms are picked by OpJoinRandomRoom.</summary>
public enum MatchmakingMode : byte
{
    /// <summary>
    /// Explicit byte values; FillRoom is 0 and is therefore the default mode.
    /// </summary>
    FillRoom = 0, 
    SerialMatching = 1, 
    RandomMatching = 2,
}
