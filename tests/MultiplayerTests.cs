/*
 * Checks the multiplayer scene reached from the menu. Multiplayer() builds a Host that sends the
 * menu's multiplayer choice, loads the Multiplayer scene and steps it, and each test disposes that
 * host through using. One test checks that only the spawned clone owns its PhotonView and moves on
 * input. The other checks the chat channel button, the app id warning, the event system and the
 * send button's hover colours.
 */
using Xunit;

/// <summary>Jobs 25 and 26: the multiplayer scene, reached through the menu's multiplayer choice.</summary>
public class MultiplayerTests
{
    private static Host Multiplayer()
    {
        var host = new Host("Menu");
        host.Do("send ChooseGameMenu PlayMulti");
        host.Do("2");
        host.Do("load Multiplayer");
        host.Do("1");
        return host;
    }

    [Fact]
    public void ChosenCharacterSpawnsThroughPhotonAndOnlyItFollowsThisClient()
    {
        using var host = Multiplayer();
        Assert.Contains("Creating Player", host.Log);
        Assert.Equal("True", host.Field("PhotonPlayer1(Clone)", "PhotonView.IsMine"));
        Assert.Equal("False", host.Field("PhotonPlayer2", "PhotonView.IsMine"));
        host.Do("1");
        Assert.Contains("children=[Assassin, Main Camera, HUD,", host.Inspect("PhotonPlayer1(Clone)"));
        Assert.Contains("children=[Knight, Main Camera (inactive), ItemStats,", host.Inspect("PhotonPlayer2"));
        // Knight's position is saved before the input so that the later Equal shows the character
        // this client does not own stayed still. Meanwhile Assassin's third coordinate reaches 3,
        // compared to one decimal place.
        var remote = host.Position("Knight");
        host.Do("50 z,space");
        Assert.Equal(3, host.Position("Assassin")[2], 1);
        Assert.Equal(remote, host.Position("Knight"));
    }

    [Fact]
    public void ChatPiecesSelectAChannelWarnMakeAnEventSystemAndTakeHover()
    {
        using var host = Multiplayer();
        host.Do("send ChannelButton SetChannel general");
        Assert.Equal("general", host.Field("Label", "Text.text"));
        // The click is what carries the button's channel into ChatGui's selected channel and the
        // ChannelName text.
        host.Do("send ChannelButton OnPointerClick");
        Assert.Equal("general", host.Field("ChatGui", "ChatGui.selectedChannelName"));
        Assert.Equal("general", host.Field("ChannelName", "Text.text"));
        Assert.StartsWith("<Color=Red>WARNING:</Color>", host.Field("AppIdWarning", "Text.text"));
        Assert.Contains("StandaloneInputModule", host.Inspect("EventSystem"));
        Assert.False(host.Exists("OnStartDelete"));
        host.Do("send SendButton OnPointerEnter");
        // Hovering turns the send text black and leaving restores white, compared in Unity's Color
        // string form.
        Assert.Equal("RGBA(0.000, 0.000, 0.000, 1.000)", host.Field("SendButton", "Text.color"));
        host.Do("send SendButton OnPointerExit");
        Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000)", host.Field("SendButton", "Text.color"));
    }
}
