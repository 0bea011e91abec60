/*
 * Runs the menu scenes through Host and checks what each handler, sent as a message, leads to:
 * credits, quitting, solo or multiplayer choice, settings that print display and audio changes,
 * character selection and the end menu's way back. Most sends are followed by a frame or two
 * before the scene is read.
 */
using Xunit;

/// <summary>Jobs 1 to 6: the menus.</summary>
public class MenuTests
{
    [Fact]
    public void MainMenuShowsCreditsAndQuits()
    {
        using var host = new Host("Menu");
        host.Do("send MainMenu Credits");
        host.Do("1");
        Assert.True(host.Exists("Credits"));
        host.Do("load Menu");
        host.Do("send MainMenu QuitGame");
        // Do returns once the host exits, so Ended is already set here.
        Assert.True(host.Ended);
    }

    [Fact]
    public void ChooseGameLoadsSoloOrMultiplayerChoice()
    {
        using var host = new Host("Menu");
        host.Do("send ChooseGameMenu PlaySolo");
        host.Do("1");
        Assert.True(host.Exists("CharacterSelection"));
        host.Do("load Menu");
        host.Do("send ChooseGameMenu PlayMulti");
        host.Do("1");
        Assert.True(host.Exists("CharacterSelectionMulti"));
        // Multiplayer is on: another client's player loses its HUD.
        host.Do("load Multiplayer");
        host.Do("2");
        // The other client's player object shows no HUD in its inspection.
        Assert.DoesNotContain("HUD", host.Inspect("PhotonPlayer2"));
    }

    [Fact]
    public void SettingsListDisplayModesAndChangeScreenQualityAndVolume()
    {
        using var host = new Host("Menu");
        host.Do("1");
        Assert.Equal("[1280 x 720, 1600 x 900, 1920 x 1080, 1920 x 1080]", host.Field("ResolutionDropdown", "TMP_Dropdown.options"));
        // The last mode of the current size is chosen.
        Assert.Equal("3", host.Field("ResolutionDropdown", "TMP_Dropdown.value"));
        Assert.Contains("[display] 1280 x 720 fullscreen", host.Do("send SettingsMenu SetResolution 0"));
        Assert.Contains("[display] 1280 x 720 windowed", host.Do("send SettingsMenu SetFullscreen false"));
        Assert.Contains("[display] quality level 2", host.Do("send SettingsMenu SetQuality 2"));
        Assert.Contains("[audio] MainMixer MasterVolume = -20", host.Do("send SettingsMenu SetVolume -20"));
        host.Do("load Menu");
        host.Do("1");
        // After the reload the current size is 1280 by 720, whose last and only mode is index 0.
        Assert.Equal("0", host.Field("ResolutionDropdown", "TMP_Dropdown.value"));
    }

    [Fact]
    public void CharacterChoiceWrapsAndStartsTheDungeonWithIt()
    {
        using var host = new Host("Player Choice");
        host.Do("1");
        host.Do("send CharacterSelection PreviousCharacter");
        // Previous from the Assassin wraps round to the Knight.
        Assert.True(host.Active("Knight"));
        Assert.False(host.Active("Assassin"));
        host.Do("send CharacterSelection NextCharacter");
        Assert.True(host.Active("Assassin"));
        host.Do("send CharacterSelection PreviousCharacter");
        host.Do("send CharacterSelection StartGame");
        host.Do("2");
        Assert.Contains("PlayerStatistics", host.Inspect("Knight"));
        // The dungeon starts with the chosen Knight and its statistics.
        Assert.Contains("Loaded at 3", host.Log);
    }

    [Fact]
    public void MultiplayerChoiceWrapsAndConnects()
    {
        using var host = new Host("PlayerChoiceMulti");
        // The connection message arrives within the first 2 frames.
        Assert.Contains("We are now connected to the eu server!", host.Do("2"));
        host.Do("send CharacterSelectionMulti PreviousCharacter");
        Assert.True(host.Active("Knight"));
        host.Do("send CharacterSelectionMulti NextCharacter");
        Assert.True(host.Active("Assassin"));
        Assert.False(host.Active("Knight"));
    }

    [Fact]
    public void EndMenuGoesBackToTheMenu()
    {
        using var host = DungeonTests.Dungeon();
        host.Do("send EndMenu MainMenu");
        host.Do("1");
        Assert.True(host.Exists("MainMenu"));
    }
}
