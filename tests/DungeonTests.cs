/*
 * Plays the dungeon scene through Host and checks the character, the generated map, the movement
 * keys, loot, chests, potions, doors, the totem, the slab puzzle, the skeleton, death and what
 * carries into the final scene. Most tests start from Dungeon, which BossTests and MenuTests
 * reuse, press keys for some number of frames and then read fields, positions and the log back.
 * Approach, WalkTo and Aim steer the character between readings, and expected numbers are worked
 * out from the starting statistics that the HUD shows.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Jobs 7 to 21: the dungeon (Début), played as the default character, the Assassin.</summary>
public class DungeonTests
{
    /// <summary>
    /// The names the chest test accepts for the item a chest drops.
    /// </summary>
    private static readonly string[] Loot =
    {
        "Dagger", "Golden Dagger", "Axe", "Battle Axe", "Labrys", "Saber", "Sword", "Heavy Sword", "Golden Sword", "Claymore",
        "War Hammer", "Heavy War Hammer", "Spear", "Scythe", "Round Shield", "Reinforced Round Shield", "Heater Shield",
        "Reinforced Heater Shield", "Golden Shield"
    };

    /// <summary>The dungeon as the host loads it, one frame on; the other test classes start there too.</summary>
    internal static Host Dungeon()
    {
        var host = new Host("Début");
        host.Do("1");
        return host;
    }

    [Fact]
    public void CharacterSpawnsWithItsStatisticsOnTheHud()
    {
        using var host = Dungeon();
        Assert.Equal(new double[] { 0, 0, 0 }, host.Position("Assassin"));
        Assert.Contains("Loaded Assassin equipment at 0", host.Log);
        host.Do("1");
        // Value and maximum of each bar; every bar but health starts at half its maximum, e.g.
        // stamina 10 of 20.
        foreach (var (bar, value, max) in new[] { ("HealthBar", 100, 100), ("StaminaBar", 10, 20), ("SpeedBar", 5, 10), ("PowerBar", 10, 20), ("ArmorBar", 5, 10) })
        {
            Assert.Equal(value, host.Number(bar, "Slider.value"));
            Assert.Equal(max, host.Number(bar, "Slider.maxValue"));
        }
    }

    [Fact]
    public void MapHasEdgeRoomsRandomMiddleDoorsAndABakedNavMesh()
    {
        using var host = Dungeon();
        foreach (var room in new[] { "CornerNe", "CornerNw", "CornerSe", "CornerSw", "BorderN", "BorderS", "BorderE", "BorderW" })
        {
            // Inspect prints how many objects carry the name; each of the eight edge rooms appears
            // exactly once.
            Assert.Contains(" count=1 ", host.Inspect(room + "(Clone)"));
        }
        // Exactly one of the seven middle room kinds is present, making nine rooms with the edge
        // ones.
        Assert.Single(new[] { "Combat1", "Combat2", "Combat3", "Chest1", "Chest2", "Enigma1", "Enigma2" }, room => host.Exists(room + "(Clone)"));
        // Reads N from the first " count=N " that inspect prints, and gives 0 for a missing object
        // instead of parsing the not-found message.
        int Count(string name) => host.Exists(name) ? int.Parse(host.Inspect(name).Split(" count=")[1].Split(' ')[0]) : 0;
        // Only the total of plain and locked doors is fixed at 12, not how they split.
        Assert.Equal(12, Count("Door(Clone)") + Count("DoorLocked(Clone)"));
        Assert.Equal(6, Count("FillerEw(Clone)"));
        Assert.Equal(6, Count("FillerNs(Clone)"));
        Assert.True(host.Exists("Far Border N") && host.Exists("Far Border W"));
        Assert.Contains("RandomPoint returned True", host.Do("send GetPoint RandomPoint"));
    }

    [Fact]
    public void KeysWalkRunJumpAttackAndTurnTowardTheMouse()
    {
        using var host = Dungeon();
        host.Do("50 z");
        // Fifty walking frames carry the character 3 units forward, to one decimal.
        Assert.Equal(3, host.Position("Assassin")[2], 1);
        Assert.Contains("isWalking=True", host.Field("Assassin", "Animator.parameters"));
        // The camera keeps 8 up and 6 behind: with the character at z 3 it sits at z −3.
        Assert.Equal(new double[] { 0, 8, -3 }, host.Position("Main Camera").Select(v => Math.Round(v, 1)));
        host.Do("50 z,left shift");
        Assert.Contains("isRunning=True", host.Field("Assassin", "Animator.parameters"));
        // Running covers more than 9 units in 50 frames, three times what walking covered.
        Assert.True(host.Position("Assassin")[2] > 12);
        host.Do("10 z,d");
        Assert.Contains("isWalkForwardRight=True", host.Field("Assassin", "Animator.parameters"));
        host.Do("1");
        host.Do("10 space");
        Assert.True(host.Position("Assassin")[1] > 0.5);
        // Pressed again over a unit up, space does not launch it again.
        host.Do("9");
        host.Do("1 space");
        host.Do("10");
        Assert.True(host.Position("Assassin")[1] < 1.4);
        host.Do("60");
        Assert.Equal(0, host.Position("Assassin")[1], 2);
        host.Do("1 mouse 0");
        // Mouse button 0 starts the sword attack and button 1 the shield attack.
        Assert.Contains("isSwordAttacking=True", host.Field("Assassin", "Animator.parameters"));
        host.Do("1 mouse 1");
        Assert.Contains("isShieldAttacking=True", host.Field("Assassin", "Animator.parameters"));
        host.Do("mouse 1900 540");
        host.Do("1");
        // With the cursor at the right edge on the centre line the character makes a quarter turn
        // about the vertical axis: 0.71 is sin and cos of 45 degrees.
        Assert.Equal(new[] { 0, 0.71, 0, 0.71 }, host.Rotation("Assassin"));
        // The free camera rig moves on the arrow and wasd keys and turns with the mouse.
        var rig = host.Position("FreeCamera");
        host.Do("10 w");
        Assert.True(Host.Distance(host.Position("FreeCamera"), rig) > 1);
        var turned = host.Rotation("FreeCamera");
        host.Do("mouse 1000 540");
        host.Do("1");
        Assert.NotEqual(turned, host.Rotation("FreeCamera"));
    }

    [Fact]
    public void LootShowsTheDifferenceEquipsSwapsAndDrops()
    {
        using var host = Dungeon();
        host.Do("1");
        int sword = (int)host.Number("Sword", "Weapon.power");
        // With nothing equipped yet, the label shows the sword's whole power as a gain, in green.
        Assert.Equal("+" + sword, host.Field("Label", "Text.text"));
        Assert.Equal("RGBA(0.000, 1.000, 0.000, 1.000)", host.Field("Label", "Text.color"));
        host.Do("1 e");
        Assert.Equal("Sword", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        Assert.Equal(new[] { 0, 0, 0.71, 0.71 }, host.Rotation("Sword"));
        // A weapon raises the power bar by its power as a percentage of the base 10: power 20
        // gives 10 + 2 = 12.
        Assert.Equal(Math.Round(10 + 10 * sword / 100.0, 3), host.Number("PowerBar", "Slider.value"));
        // The Axe lies three steps to the right; swapping it in drops the Sword.
        host.Do("50 d");
        int axe = (int)host.Number("Axe", "Weapon.power");
        var difference = axe - sword;
        // The label is the signed difference from the equipped weapon: a zero shows as +0, and a
        // negative number already carries its minus sign.
        Assert.Equal(difference > 0 ? "+" + difference : difference < 0 ? difference.ToString() : "+0", host.Field("Label", "Text.text"));
        host.Do("1 e");
        host.Do("100");
        Assert.Equal("Axe", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        Assert.Equal("False", host.Field("Sword", "Weapon.owned"));
        // The dropped Sword is no longer owned and comes to rest 0.05 above the ground.
        Assert.Equal(0.05, host.Position("Sword")[1], 2);
        host.Do("1 r");
        Assert.Equal("null", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        Assert.Equal(10, host.Number("PowerBar", "Slider.value"));
        host.WalkTo("Assassin", -3, 1, 200);
        int shield = (int)host.Number("Round Shield", "Shield.armor");
        host.Do("1 e");
        Assert.Equal("Round Shield", host.Field("Assassin", "PlayerEquipment.equippedShield"));
        // A shield raises armor by its armor as a percentage of the base 5: armor 20 gives 5 + 1 =
        // 6.
        Assert.Equal(Math.Round(5 + 5 * shield / 100.0, 3), host.Number("ArmorBar", "Slider.value"));
        host.Do("1 t");
        Assert.Equal("null", host.Field("Assassin", "PlayerEquipment.equippedShield"));
    }

    [Fact]
    public void ChestOpensNearAPlayerAndDropsLootToTheFloor()
    {
        using var host = Dungeon();
        host.Do("80 d");
        // Once the chest is open, its inspection no longer lists a ChestEngine component, and the
        // animator's IsOpen is set.
        Assert.DoesNotContain("ChestEngine", host.Inspect("Chest"));
        Assert.Contains("IsOpen=True", host.Field("Chest", "Animator.parameters"));
        host.Do("150");
        // After 150 frames the drop is the item closest to the character, so its name is read from
        // that field.
        var loot = host.Field("Assassin", "PlayerEquipment.closest");
        Assert.Contains(loot, Loot);
        var at = host.Position(loot);
        // The drop rests at x 6, under half a unit up, with zero velocity.
        Assert.Equal(6, at[0], 2);
        Assert.InRange(at[1], 0, 0.5);
        Assert.Equal("(0.00, 0.00, 0.00)", host.Field(loot, "Rigidbody.velocity"));
    }

    [Fact]
    public void PotionDriftsToThePlayerAndRaisesOneStatistic()
    {
        using var host = Dungeon();
        // Exactly one kind of potion lies in the dungeon; its name picks the statistic checked
        // below.
        var potion = Assert.Single(new[] { "PotionRed", "PotionBlue", "PotionGreen" }, host.Exists);
        host.Do("60 z");
        var start = host.Position(potion);
        host.Do("5");
        // A smaller z after 5 frames shows the potion moving toward the character, which is behind
        // it.
        Assert.True(host.Position(potion)[2] < start[2]);
        host.Do("40");
        Assert.False(host.Exists(potion));
        // Red raises maximum health, blue speed and green stamina, each from its starting value.
        var (bar, field, before) = potion == "PotionRed" ? ("HealthBar", "Slider.maxValue", 100) : potion == "PotionBlue" ? ("SpeedBar", "Slider.value", 5) : ("StaminaBar", "Slider.value", 10);
        // The rise is about 5%: red from 100 must end between 104 and 106.
        Assert.InRange(host.Number(bar, field), before * 1.04, before * 1.06);
        Assert.Equal("True", host.Field("Assassin", "AudioSource.isPlaying"));
    }

    [Fact]
    public void DoorsOpenNearAPlayerAndALockedOneTakesTheLastKey()
    {
        using var host = Dungeon();
        host.WalkTo("Assassin", 4, -2.2, 300, 0.2);
        host.Do("30");
        // Without a key the locked door keeps the identity rotation, shut.
        Assert.Equal(new double[] { 0, 0, 0, 1 }, host.Rotation("DoorLocked"));
        host.WalkTo("Assassin", 0, -4, 300);
        host.Do("30");
        // Walking over the key at (0, −4) adds it to the character's keys.
        Assert.Equal("[Key]", host.Field("Assassin", "PlayerEquipment.equippedKeys"));
        host.WalkTo("Assassin", 4, -2.2, 300, 0.2);
        host.Do("60");
        // Opening spends the key: the list empties, the Key object is gone, and the door makes a
        // quarter turn about z.
        Assert.Equal("[]", host.Field("Assassin", "PlayerEquipment.equippedKeys"));
        Assert.False(host.Exists("Key"));
        Assert.Equal(new[] { 0, 0, 0.71, 0.71 }, host.Rotation("DoorLocked"));
        Assert.Equal("DoorUnlock", host.Field("DoorLocked", "AudioSource.lastOneShot"));
        host.WalkTo("Assassin", 9, -3, 300);
        host.Do("30");
        Assert.Equal(new[] { 0, 0, 0.71, 0.71 }, host.Rotation("Door"));
        Assert.Equal("DoorOpen", host.Field("Door", "AudioSource.lastOneShot"));
    }

    [Fact]
    public void TotemHealsOnceAtDeathAndEmpties()
    {
        using var host = Dungeon();
        // Walking left 100 frames collects the totem.
        host.Do("100 q");
        Assert.Equal("Totem", host.Field("Assassin", "PlayerEquipment.equippedTotem"));
        host.Do("send Assassin Kill");
        // The first death is undone at once with full health, and the totem is spent: its light
        // goes off, its mesh becomes the empty jar and the drink clip plays.
        Assert.Contains("Assassin resurrected...", host.Do("2"));
        Assert.Equal(100, host.Number("HealthBar", "Slider.value"));
        Assert.False(host.Active("TotemLight"));
        Assert.Equal("JarEmpty", host.Field("Totem", "MeshFilter.mesh"));
        Assert.Equal("Drink", host.Field("Totem", "AudioSource.lastOneShot"));
        host.Do("send Assassin Kill");
        // With the totem empty, the second death stands.
        Assert.Contains("Assassin has died...", host.Do("2"));
    }

    [Fact]
    public void SlabsInTheHiddenOrderGiveAChestAndAKey()
    {
        using var host = Dungeon();
        var slabs = new[] { "Slab0", "Slab1", "Slab2" };
        var order = new System.Collections.Generic.List<string>();
        // Stands on a slab: lines up with it at z 11, steps onto it at z 14 to within 0.2, then
        // gives it 25 frames to react.
        void Step(string slab)
        {
            var at = host.Position(slab);
            host.WalkTo("Assassin", at[0], 11, 400);
            host.WalkTo("Assassin", at[0], 14, 200, 0.2);
            host.Do("25");
        }
        // Finds the hidden order by trial: for each place it replays the known prefix, steps on
        // one untried slab and keeps it if it sank below −0.1. A wrong slab puts all three back to
        // height 0, which is checked before the next try. With three slabs this takes at most
        // three tries for the first place and two for the second.
        while (order.Count < 2)
        {
            foreach (var candidate in slabs.Except(order))
            {
                order.ForEach(Step);
                Step(candidate);
                bool down = host.Position(candidate)[1] < -0.1;
                // The sink is read before walking back to z 11, off the slabs.
                host.WalkTo("Assassin", host.Position("Assassin")[0], 11, 200);
                if (down)
                {
                    order.Add(candidate);
                    break;
                }
                Assert.All(slabs, s => Assert.Equal(0, host.Position(s)[1], 2));
            }
        }
        // The last slab follows by elimination.
        Step(slabs.Except(order).Single());
        Assert.False(host.Exists("SlabEnigma"));
        Assert.True(host.Exists("Chest(Clone)"));
        // Solving removes the puzzle, spawns a chest and hands the character a key clone.
        Assert.Equal("[Key(Clone)]", host.Field("Assassin", "PlayerEquipment.equippedKeys"));
    }

    /// <summary>Turns toward the skeleton with the mouse and walks at it until it is within the distance.</summary>
    private static void Approach(Host host, double within)
    {
        // Gives up after 300 steps of 5 frames even if the skeleton stays out of range.
        for (int i = 0; i < 300 && Host.Distance(host.Position("Assassin"), host.Position("Squelette")) > within; i++)
        {
            host.Aim("Assassin", "Squelette");
            host.Do("5 z");
        }
    }

    [Fact]
    public void EnemyPatrolsChasesAndHitsThroughArmorUnderItsHealthBar()
    {
        using var host = Dungeon();
        var start = host.Position("Squelette");
        host.Do("100");
        // Left alone for 100 frames, the skeleton moves away from its spawn.
        Assert.NotEqual(start, host.Position("Squelette"));
        Approach(host, 5);
        // Waits up to 40 ten-frame steps for the first hit.
        for (int i = 0; i < 40 && host.Number("HealthBar", "Slider.value") == 100; i++)
        {
            host.Do("10");
        }
        Assert.Contains("Squelette attacked Assassin", host.Log);
        // The skeleton's power 15 less the character's armor 5 costs 10 health.
        Assert.Equal(100 - (15 - 5), host.Number("HealthBar", "Slider.value"));
        host.Do("send Squelette TakeDamage 5");
        host.Do("1");
        // The skeleton's bar, named Slider, goes from 10 to 7: 5 damage less its armor 2.
        Assert.Equal(10 - (5 - 2), host.Number("Slider", "Slider.value"));
        // Turned half round from the player's camera (looking 8 down for 6 ahead), it faces that camera.
        Assert.Equal(new[] { 0, 0.89, 0.45, 0 }, host.Rotation("AIHealthBar"));
    }

    [Fact]
    public void ShieldKnocksAnEnemyUntilItLandsAndTheWeaponKillsIt()
    {
        using var host = Dungeon();
        host.Do("1 e");
        host.WalkTo("Assassin", -3, 1, 200);
        host.Do("1 e");
        Approach(host, 2.5);
        bool knocked = false;
        for (int i = 0; i < 100 && !knocked; i++)
        {
            host.Aim("Assassin", "Squelette");
            // Bashes with the shield only when closer than 2; otherwise it lets 2 frames pass and
            // aims again.
            host.Do(Host.Distance(host.Position("Assassin"), host.Position("Squelette")) < 2 ? "2 mouse 1" : "2");
            knocked = host.Field("Squelette", "IAScript.grounded") == "False";
        }
        Assert.True(knocked);
        Assert.Contains("Assassin shielded Squelette", host.Log);
        host.Do("10");
        // Ten frames after the bash the skeleton is still off the ground.
        Assert.True(host.Position("Squelette")[1] > 0.1);
        // It lands in about a second, unless it comes back into the raised shield first.
        for (int i = 0; i < 30 && host.Field("Squelette", "IAScript.grounded") == "False"; i++)
        {
            host.Do("10");
        }
        Assert.Equal(0, host.Position("Squelette")[1], 2);
        Approach(host, 3.5);
        for (int i = 0; i < 100 && !host.Log.Contains("has died"); i++)
        {
            host.Aim("Assassin", "Squelette");
            // Swings the weapon only within 3, until the log reports a death.
            host.Do(Host.Distance(host.Position("Assassin"), host.Position("Squelette")) < 3 ? "2 mouse 0" : "2");
        }
        Assert.Contains("Assassin attacked Squelette", host.Log);
        Assert.Contains("Squelette has died...", host.Log);
        host.Do("160");
        // 160 frames after dying, the skeleton is removed from the scene.
        Assert.False(host.Exists("Squelette"));
    }

    [Fact]
    public void DeathDropsEverythingShowsTheEndMenuAndPlaysItsMusic()
    {
        using var host = Dungeon();
        host.Do("1 e");
        host.Do("send Assassin TakeDamage 30");
        host.Do("1");
        // Damage goes through armor: 30 less 5 leaves 75.
        Assert.Equal(100 - (30 - 5), host.Number("HealthBar", "Slider.value"));
        host.Do("5 g");
        // Holding g for 5 frames, then g and h together for one, brings health back to 100.
        host.Do("1 g,h");
        host.Do("1");
        Assert.Equal(100, host.Number("HealthBar", "Slider.value"));
        host.Do("100 s");
        // After walking back 100 frames the Key has gravity off; after the death it is on again.
        Assert.Equal("False", host.Field("Key", "Rigidbody.useGravity"));
        host.Do("send Assassin Kill");
        host.Do("2");
        Assert.Equal("null", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        Assert.Equal("False", host.Field("Sword", "Weapon.owned"));
        Assert.Equal("True", host.Field("Key", "Rigidbody.useGravity"));
        Assert.Contains("isDead=True", host.Field("Assassin", "Animator.parameters"));
        // 60 frames later the character is inactive, the end menu replaces the HUD and the death
        // music replaces the scene music.
        host.Do("60");
        Assert.False(host.Active("Assassin"));
        Assert.True(host.Active("EndMenu"));
        Assert.False(host.Active("HUD"));
        Assert.Equal("True", host.Field("DeathMusic", "AudioSource.isPlaying"));
        Assert.Equal("False", host.Field("Music", "AudioSource.isPlaying"));
    }

    [Fact]
    public void StatisticsAndGearAreKeptForTheNextScene()
    {
        using var host = Dungeon();
        host.Do("1 e");
        var power = host.Field("Sword", "Weapon.power");
        host.Do("100 z");
        var bars = new[] { ("HealthBar", "Slider.maxValue"), ("SpeedBar", "Slider.value"), ("StaminaBar", "Slider.value") };
        var before = bars.Select(b => host.Number(b.Item1, b.Item2)).ToArray();
        // Walking 100 frames forward takes the potion, so exactly one of the three values has left
        // its start of 100, 5 or 10.
        Assert.Equal(2, before.Count(v => v == 100 || v == 5 || v == 10));
        host.Do("load \"Combat final\"");
        // Max health, speed and max stamina are kept; health and stamina start full.
        Assert.Contains(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Loaded at 0: H:{0} , Sp:{1} , St:{2}", before[0], before[1], before[2]), host.Do("3"));
        Assert.Equal("Sword", host.Field("Assassin", "PlayerEquipment.equippedWeapon"));
        Assert.Equal(power, host.Field("Sword", "Weapon.power"));
        // Health starts at the kept maximum rather than at 100.
        Assert.Equal(before[0], host.Number("HealthBar", "Slider.value"));
        Assert.Equal(before[1], host.Number("SpeedBar", "Slider.value"));
    }

    [Fact]
    public void StepDoorAndChestSoundAlwaysSwordAndShieldOnlyWhenHeld()
    {
        using var host = Dungeon();
        host.Do("send Assassin Step");
        Assert.Equal("Step", host.Field("Assassin", "AudioSource.lastOneShot"));
        host.Do("send Assassin Sword");
        host.Do("send Assassin Shield");
        // Without gear the Sword and Shield events play nothing, so the last clip is still Step.
        Assert.Equal("Step", host.Field("Assassin", "AudioSource.lastOneShot"));
        host.Do("1 e");
        host.Do("1");
        host.Do("send Assassin Sword");
        Assert.Equal("SwordSwing", host.Field("Assassin", "AudioSource.lastOneShot"));
        host.Do("send Assassin Shield");
        // With a sword but no shield, the Shield event still plays nothing.
        Assert.Equal("SwordSwing", host.Field("Assassin", "AudioSource.lastOneShot"));
        host.Do("send Assassin Door");
        // The Door event leaves Step as the last clip.
        Assert.Equal("Step", host.Field("Assassin", "AudioSource.lastOneShot"));
    }

    [Fact]
    public void LightBiasRandomReachablePointAndRaycastsOnlyOnActiveObjects()
    {
        using var host = Dungeon();
        host.Do("1");
        Assert.Equal(-1, host.Number("Directional Light", "Light.shadowBias"));
        // The call prints "returned (x, y, z)"; the text after "returned " is parsed as a vector.
        var point = Host.Vector(host.Do("send GetPoint GetRandomPoint").Split("returned ")[1].Trim());
        Assert.Equal(0, point[1], 3);
        // The random point lies on the ground, within 5 of the origin.
        Assert.InRange(Host.Distance(point, new double[] { 0, 0, 0 }), 0, 5);
        Assert.Contains("IsRaycastLocationValid returned True", host.Do("send Label IsRaycastLocationValid"));
        host.Do("60 s");
        // Walking back 60 frames turns the label's raycast check to False.
        Assert.Contains("IsRaycastLocationValid returned False", host.Do("send Label IsRaycastLocationValid"));
    }
}
