/// <summary>
/// Lists five states a character can be in, from idle through jumping.
/// </summary>
public enum CharacterState
{
    Idle,
    Walking,
    Trotting,
    Running,
    Jumping
}
