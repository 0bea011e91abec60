/*
 * A door that swings open when a player comes near. Action marks it used so Interactable stops
 * calling, plays the sound at half volume and starts the rotation.
 */
using System.Collections;
using UnityEngine;

public class Door : Interactable
{
    public AudioSource audiosource;
    public AudioClip audioclip;

    protected override void Action(GameObject player)
    {
        Used(player);
        audiosource.PlayOneShot(audioclip, 0.5f);
        StartCoroutine(Open());
    }

    public override void Used(GameObject user)
    {
        used = true;
    }

    IEnumerator Open()
    {
        // 20 steps of 4.5 degrees about z make a 90 degree turn, and the realtime waits ignore
        // Time.timeScale.
        for (int i = 0; i < 20; i++)
        {
           transform.rotation *= Quaternion.Euler(0, 0, 4.5f);
           yield return new WaitForSecondsRealtime(0.005f);
        }
        
        Destroy(this);
    }
}
