/// <summary>
/// Same five states as CharacterState, but as a separate enum type.
/// </summary>
public enum PickupCharacterState
{
    Idle,
    Walking,
    Trotting,
    Running,
    Jumping
}
