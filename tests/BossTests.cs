/*
 * Drives the final scene through Host and follows the boss from spawn to defeat: which of the two
 * bosses is present, where it stands, how it chases, attacks and is knocked back, and what a kill
 * leaves on screen and in the audio. Each test runs its own host, and Boss reads the name of the
 * boss that exists so that every later inspection targets it.
 */
using System;
using System.Linq;
using Xunit;

/// <summary>Jobs 22 to 24: the final fight (Combat final), played as the default character, the Assassin.</summary>
public class BossTests
{
    private static string Boss(Host host)
    {
        // Passes only when exactly one of the two clones exists and returns its name; neither or
        // both fails.
        return Assert.Single(new[] { "Golem(Clone)", "Wizard(Clone)" }, host.Exists);
    }

    [Fact]
    public void GolemOrWizardAppearsAtTheSpawnPoint()
    {
        using var host = new Host("Combat final");
        host.Do("1");
        Assert.InRange(Host.Distance(new double[] { 0, 0, 15 }, host.Position(Boss(host))), 0, 0.1);
    }

    [Fact]
    public void BossChasesAttacksIsKnockedBackAndRunsAfterAFleeingCharacter()
    {
        using var host = DungeonTests.Dungeon();
        // In the dungeon, walks left 50 frames and presses e once, so the character enters the
        // final scene with what it picked up there.
        host.Do("50 q");
        host.Do("1 e");
        host.Do("load \"Combat final\"");
        host.Do("2");
        var boss = Boss(host);
        bool knocked = false;
        for (int i = 0; i < 150 && !knocked; i++)
        {
            // It stands still while it attacks: the character steps back, then comes in with the shield raised.
            if (host.Field(boss, "Animator.parameters").Contains("isAttack=True"))
            {
                host.Do("20 s");
                host.Do("20 z,mouse 1");
            }
            host.Do("2");
            knocked = host.Field(boss, "IABossScript.grounded") == "False";
        }
        // A quaternion y component near ±1 is a half turn about the vertical axis; above 0.95 is
        // within about 36 degrees of it, since 2·acos(0.95) ≈ 36.
        Assert.True(Math.Abs(host.Rotation(boss)[1]) > 0.95);
        Assert.Contains(boss + " attacked Assassin", host.Log);
        // The hit is the boss's power less the armor bar: power 15 against armor 5 leaves 90,
        // compared to 3 decimals.
        Assert.Equal(100 - (host.Number(boss, "EnemyStatistics.enemyPower") - host.Number("ArmorBar", "Slider.value")), host.Number("HealthBar", "Slider.value"), 3);
        Assert.True(knocked);
        Assert.Contains("Assassin shielded " + boss, host.Log);
        host.Do("10");
        Assert.True(host.Position(boss)[1] > 0.1);
        for (int i = 0; i < 30 && host.Field(boss, "IABossScript.grounded") == "False"; i++)
        {
            host.Do("10");
        }
        Assert.Equal(0, host.Position(boss)[1], 2);
        // Turned away and running, the character leaves it out of reach for more than 4 s.
        host.Do("mouse 960 100");
        host.Do("1");
        bool running = false;
        for (int i = 0; i < 30 && !running; i++)
        {
            host.Do("10 z,left shift");
            running = host.Field(boss, "Animator.parameters").Contains("isRunning=True") && host.Field(boss, "NavMeshAgent.speed") == "15";
        }
        Assert.True(Host.Distance(host.Position("Assassin"), host.Position(boss)) > 10);
        Assert.True(running);
    }

    [Fact]
    public void BossAtZeroHealthGivesVictory()
    {
        using var host = new Host("Combat final");
        host.Do("2");
        Assert.True(host.Active("BossHUD"));
        host.Do("send " + Boss(host) + " Kill");
        host.Do("2");
        Assert.Equal("VictoryFanfare", host.Field("Victory", "AudioSource.lastOneShot"));
        Assert.False(host.Active("Victory"));
        Assert.True(host.Active("VictoryMenu"));
        Assert.False(host.Active("BossHUD"));
        Assert.Equal("False", host.Field("Music", "AudioSource.isPlaying"));
    }
}
