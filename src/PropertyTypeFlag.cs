/*
 * Bit flags for property scope; GameAndActor is both bits, 0x03.
 */
using System;

[Flags]
public enum PropertyTypeFlag : byte
{
    None = 0x0,
    Game = 0x01,
    Actor = 0x02,
    GameAndActor = Game | Actor,
}
