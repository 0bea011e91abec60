/*
 * A key that Action puts on the player's belt. DoorLocked later calls Used, which sets used,
 * removes the key from the player's equippedKeys and destroys it.
 */
using UnityEngine;

public class Key : Interactable
{
    protected override void Action(GameObject player)
    {
        PlayerEquipment equip = player.GetComponent<PlayerEquipment>();
        equip.PutOnBelt(gameObject);
    }
    
    public override void Used(GameObject player)
    {
        used = true;
        PlayerEquipment equip = player.GetComponent<PlayerEquipment>();
        equip.equippedKeys.Remove(gameObject);
        Destroy(gameObject);
    }
}
