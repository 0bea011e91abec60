/*
 * A totem the player picks up onto the belt. When Used, it passes itself to SetChild.UnsetChild,
 * turns off its TotemLight child, switches to the empty jar mesh, plays the drink sound and
 * removes this component, so it cannot be used again.
 */
using Utils;
using UnityEngine;

public class Totem : Interactable
{
    // Totem
    [SerializeField] private Mesh jarEmpty;
    
    // Loot Sound
    public AudioSource audiosource;
    public AudioClip drink;

    protected override void Action(GameObject player)
    {
        PlayerEquipment equip = player.GetComponent<PlayerEquipment>();
        equip.PutOnBelt(gameObject);
    }
    
    public override void Used(GameObject user)
    {
        used = true;
        SetChild.UnsetChild(gameObject);
        transform.Find("TotemLight").gameObject.SetActive(false);
        GetComponent<MeshFilter>().mesh = jarEmpty;
        audiosource.PlayOneShot(drink, 0.8f);
        Destroy(this);
    }
}
