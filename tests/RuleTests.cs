/*
 * Exercises the armor, bonus and gear rules on the dungeon host built by DungeonTests.Dungeon().
 * The first test checks that small hits leave both bars unchanged, that health bonuses are capped
 * and that power bonuses replace each other. The second checks that dropped gear cannot be retaken
 * at once but can after a wait, and that the weapon key leads to a shield being equipped.
 */
using Xunit;

/// <summary>The rules the dungeon jobs rest on: armor, bonus limits, and when dropped gear can be taken again.</summary>
public class RuleTests
{
    [Fact]
    public void ArmorStopsWeakHitsAndBonusesAreCappedOrReplaced()
    {
        using var host = DungeonTests.Dungeon();
        host.Do("send Assassin TakeDamage 5");
        host.Do("send Squelette TakeDamage 2");
        host.Do("1");
        // Reading 100 and 10 after hits of 5 and 2 is what shows armor stopped them.
        Assert.Equal(100, host.Number("HealthBar", "Slider.value"));
        Assert.Equal(10, host.Number("Slider", "Slider.value"));
        // Health bonuses add up to twice the base; power bonuses replace each other.
        host.Do("send Assassin ApplyBonusHealth 60");
        host.Do("send Assassin ApplyBonusHealth 60");
        host.Do("send Assassin ApplyBonusPower 50");
        host.Do("send Assassin ApplyBonusPower 20");
        host.Do("1");
        // With a base of 100, two bonuses of 60 would reach 220, so 200 shows the cap at twice the
        // base.
        Assert.Equal(200, host.Number("HealthBar", "Slider.maxValue"));
        Assert.Equal(200, host.Number("HealthBar", "Slider.value"));
        Assert.Equal(12, host.Number("PowerBar", "Slider.value"));
    }

    [Fact]
    public void DroppedGearWaitsBeforeItCanBeTakenAgainAndTheWeaponKeyDropsAShieldWhenNoWeaponIsHeld()
    {
        using var host = DungeonTests.Dungeon();
        host.Do("1 e");
        host.Do("1 r");
        host.Do("1 e");
        // Picking up right after dropping finds nothing, while the same key after the 80-step wait
        // equips the sword again.
        Assert.Equal("null", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        host.Do("80");
        host.Do("1 e");
        Assert.Equal("Sword", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        host.Do("1 r");
        host.Do("50 q");
        host.Do("1 e");
        Assert.Equal("Round Shield", host.Field("Assassin", "PlayerEquipment.equippedShield"));
        host.Do("1 r");
        // Once no weapon is held, r empties the shield slot instead.
        Assert.Equal("null", host.Field("Assassin", "PlayerEquipment.equippedShield"));
    }
}
