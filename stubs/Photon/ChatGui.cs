// Stand-in for the Photon chat demo's ChatGui: only the channel selection that the game's scripts call.
// A plain replacement written from the game's callers, not the demo itself.
using UnityEngine;
using UnityEngine.UI;

public class ChatGui : MonoBehaviour
{
    public string selectedChannelName;
    public Text CurrentChannelText;

    /// <summary>Selects the channel and shows its name.</summary>
    public void ShowChannel(string channelName)
    {
        selectedChannelName = channelName;
        CurrentChannelText.text = channelName;
    }
}
