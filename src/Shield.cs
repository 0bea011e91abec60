/*
 * A shield pickup that, once owned, knocks back players, enemies or bosses it touches while its
 * owner's animator reports a shield attack. Update mirrors that animator flag into _isAttacking.
 * OnTriggerEnter filters the target and picks a knock behavior by tag. AddAndRemove keeps each
 * victim in collided for one second, so the same object is not knocked twice within that second.
 * Armor comes from GameDictionary at Start and can be replaced through SetArmor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class Shield : MonoBehaviour
{
    public int armor;
    public bool looted;
    public bool owned;
    public GameObject owner;
    public Animator ownerAnimator;
    private static readonly int isShieldAttackingHash = Animator.StringToHash("isShieldAttacking");

    private bool _isAttacking;

    public List<GameObject> collided;

    private void Start()
    {
        StartCoroutine(Declaration.DeclareShield(gameObject));

        Utils.Utils.FilterName(gameObject);
        armor = GameDictionary.FindArmor(gameObject);

        looted = false;
        owned = false;
        owner = null;
        ownerAnimator = null;
        collided = new List<GameObject>();
    }

    private void OnDestroy()
    {
        try
        {
            GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().RemoveShield(this.gameObject);
        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("Shield: RemoveShield failed...");
        }
    }

    public void Update()
    {
        if (owned)
        {
            _isAttacking = ownerAnimator.GetBool(isShieldAttackingHash);
        }
    }

    public void ChangeLooted(bool status)
    {
        if (status)
        {
            ChangeLootedToTrue();
        }
        else
        {
            // Clearing looted is delayed by 1.5 seconds, while setting it takes effect at once.
            Invoke(nameof(ChangeLootedToFalse), 1.5f);
        }
    }

    private void ChangeLootedToTrue()
    {
        looted = true;
    }

    private void ChangeLootedToFalse()
    {
        looted = false;
    }

    public void SetOwner(GameObject newOwner)
    {
        owned = true;
        owner = newOwner;
        // The owner must have an Animator, because Update reads it every frame while the shield is
        // owned.
        ownerAnimator = newOwner.GetComponent<Animator>();
    }

    public void ResetOwner()
    {
        owned = false;
        owner = null;
        ownerAnimator = null;
    }

    public void OnTriggerEnter(Collider collision)
    {
        if (!owned)
            return;

        if (!_isAttacking)
            return;

        GameObject go = collision.gameObject;
        
        if (go == owner)
            return;

        if (!go.CompareTag("Player") && !go.CompareTag("Enemy") && !go.CompareTag("Boss"))
            return;

        // Skips objects already knocked within the last second.
        if (!Utils.Utils.NotInList(collided, go))
            return;

        Debug.Log(owner.name + " shielded " + go.name);
        
        if (collision.CompareTag("Enemy"))
        {
            try
            {
                // For an Enemy without IAScript, GetComponent returns null, and the caught
                // exception falls back to a plain push with the same force.
                StartCoroutine(go.GetComponent<IAScript>().Knock(owner));
            }
            catch(System.NullReferenceException)
            {
                go.GetComponent<Rigidbody>().AddExplosionForce(400, owner.transform.position, 5000, 1);
            }
        }
        else if (go.CompareTag("Boss"))
        {
            StartCoroutine(go.GetComponent<IABossScript>().Knock(owner));
        }
        else
        {
            // Players get only the physics push, with no knocked state.
            go.GetComponent<Rigidbody>().AddExplosionForce(400, owner.transform.position, 5000, 1);
        }

        StartCoroutine(AddAndRemove(go));
    }

    private IEnumerator AddAndRemove(GameObject obj)
    {
        collided.Add(obj);
        yield return new WaitForSeconds(1);
        collided.Remove(obj);
    }

    public IEnumerator SetArmor(int newArmor)
    {
        // The new armor value is applied at the end of the frame, not at once.
        yield return new WaitForEndOfFrame();
        armor = newArmor;
    }
}
