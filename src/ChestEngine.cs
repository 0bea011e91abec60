/*
 * A chest that opens the first time a player comes within reach. It plays the open animation if
 * there is an Animator, drops a random weapon or shield 4 units above itself, and then removes its
 * own component.
 */
using UnityEngine;

public class ChestEngine : Interactable
{
    public GameObject loot;

    protected override void Action(GameObject player)
    {
        Animator = gameObject.GetComponent<Animator>();
        if (Animator != null)
        {
            AnimationId = Animator.StringToHash("IsOpen");
            Animator.SetBool(AnimationId, true);
        }

        SpawnLoot();
        Used(player);
    }

    public override void Used(GameObject user)
    {
        // Removing only this component stops Interactable.Update, so the chest cannot spawn loot
        // again while the object remains.
        Destroy(this);
    }

    private void SpawnLoot()
    {
        // Spawn d'arme / Bouclier
        if (Random.Range(0, 10) < 6)
        {
            // The test above draws 0 to 9, and six of those ten values lead here, giving a 60%
            // weapon and 40% shield split.
            loot = GameDictionary.FindWeaponLoot(0, 99);
        }
        else
        {
            loot = GameDictionary.FindShieldLoot(0, 99);
        }
        
        Vector3 pos = gameObject.transform.position;
        Instantiate(loot, new Vector3(pos.x, pos.y+4, pos.z), Quaternion.identity);
    }
}
