/*
 * A door that opens only for a player carrying at least one key. It spends the last key in
 * equippedKeys and turns 90 degrees.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorLocked : Interactable
{
    public AudioSource audiosource;
    public AudioClip audioclip;

    protected override void Action(GameObject player)
    {
        List<GameObject> keys = player.GetComponent<PlayerEquipment>().equippedKeys;
        // Without a key, used stays false, so Interactable retries every frame while the player is
        // in range. With one, Key.Used removes that key from the list and destroys it.
        if (keys.Count > 0)
        {
            used = true;
            
            // Get Last Key
            keys[keys.Count-1].GetComponent<Key>().Used(player);

            StartCoroutine(Open());
        }
    }

    IEnumerator Open()
    {
        audiosource.PlayOneShot(audioclip, 1);
        // 45 steps of 2 degrees, each after 0.01 real seconds, give a 90 degree turn.
        for (int i = 0; i < 45; i++)
        {
           transform.rotation *= Quaternion.Euler(0, 0, 2);
           yield return new WaitForSecondsRealtime(0.01f);
        }
        
        Destroy(this);
    }
}
