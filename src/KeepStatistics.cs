/*
 * Holds each character's maximum health, speed and maximum stamina, indexed by selected character.
 */
using UnityEngine;

public static class KeepStatistics
{
    public static readonly double[] PlayerMaxHealth = { 100f, 100f, 100f, 100f };
    public static readonly double[] PlayerSpeed = { 5f, 5f, 5f, 5f };
    public static readonly double[] PlayerMaxStamina = { 10f, 10f, 10f, 10f };
}
