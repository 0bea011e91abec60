/*
 * Stores a channel name, shows it on the child Text label, and on click asks the scene's ChatGui
 * to show that channel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ChannelSelector : MonoBehaviour, IPointerClickHandler
{
    public string Channel;

    public void SetChannel(string channel)
    {
        this.Channel = channel;
        this.GetComponentInChildren<Text>().text = this.Channel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FindObjectOfType<ChatGui>().ShowChannel(this.Channel);
    }
}
