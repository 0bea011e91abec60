/*
 * Plays one-shot clips from the sounds array; sword and shield clips play only while the first
 * Player-tagged object has that item equipped, as read each frame.
 */
using UnityEngine;

public class PlaySounds : MonoBehaviour
{
    public AudioSource audiosource;
    public AudioClip[] sounds;

    private bool sword;
    private bool shield;
    private GameObject player;

    void Start()
    {
        player = GameObject.FindGameObjectsWithTag("Player")[0];
    }

    void Update()
    {
        sword = player.GetComponent<PlayerEquipment>().EquippedWeaponStatus;
        shield = player.GetComponent<PlayerEquipment>().EquippedShieldStatus;
    }

    public void Step()
    {
        // Index 0 serves steps, doors and chests; doors and chests play it at volume 0.4 instead
        // of 0.3.
        audiosource.PlayOneShot(sounds[0], 0.3f);
    }

    public void Sword()
    {
        if (sword)
        {
            audiosource.PlayOneShot(sounds[1], 0.3f);
        }
    }

    public void Shield()
    {
        if (shield)
        {
            audiosource.PlayOneShot(sounds[2], 0.3f);
        }
    }

    public void Door()
    {
        audiosource.PlayOneShot(sounds[0], 0.4f);
    }

    public void Chest()
    {
        audiosource.PlayOneShot(sounds[0], 0.4f);
    }
}
