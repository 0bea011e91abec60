using UnityEngine;

/// <summary>
/// Class that stores the inventory of the players that are not playing 
/// this match, was created for persistence between matches
/// </summary>
public static class KeepEquipment
{
    /// <summary>
    /// One slot per selectable character, so the index must be 0 to 3.
    /// </summary>
    public static readonly string[] PlayerWeapon = new string[4];
    public static readonly int[] PlayerWeaponPower = { 0, 0, 0, 0 };
    public static readonly string[] PlayerShield = new string[4];
    public static readonly int[] PlayerShieldArmor = { 0, 0, 0, 0 };
    public static readonly bool[] PlayerTotem = { false, false, false, false };
}
