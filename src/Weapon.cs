/*
 * A weapon pickup that, once owned, damages players, enemies or bosses it touches while its
 * owner's animator reports a sword attack. Update copies that flag into _isAttacking.
 * OnTriggerEnter filters hits and hands the damage to the owner's ICharacterStatistics.Attack.
 * AddAndRemove limits each target to one hit per second. Power is read from GameDictionary at
 * Start and can be replaced through SetPower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Utils;

public class Weapon : MonoBehaviour
{
    public int power;
    public bool looted;
    public bool owned;
    public GameObject owner;
    public Animator ownerAnimator;
    private static readonly int isSwordAttackingHash = Animator.StringToHash("isSwordAttacking");

    private bool _isAttacking;

    public List<GameObject> collided;

    private void Start()
    {
        StartCoroutine(Declaration.DeclareWeapon(gameObject));

        Utils.Utils.FilterName(gameObject);
        power = GameDictionary.FindPower(gameObject);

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
            GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().RemoveWeapon(this.gameObject);
        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("Weapon: RemoveWeapon failed...");
        }
    }

    public void Update()
    {
        if (owned)
        {
            _isAttacking = ownerAnimator.GetBool(isSwordAttackingHash);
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
        // The owner must have an Animator, because Update reads it every frame while the weapon is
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

        if (collision.gameObject == owner)
            return;

        if (!collision.gameObject.CompareTag("Player")
            && !collision.gameObject.CompareTag("Enemy")
            && !collision.gameObject.CompareTag("Boss"))
            return;

        if(!_isAttacking)
            return;

        if (!Utils.Utils.NotInList(collided, collision.gameObject))
            return;

        Debug.Log(owner.name + " attacked " + collision.gameObject.name);

        // The amount is decided by the owner's Attack; for a PlayerStatistics owner, that is its
        // GetPower value passed to the target's TakeDamage.
        var character = owner.GetComponent<ICharacterStatistics>();
        character.Attack(collision.gameObject);

        // The one-second entry in collided stops repeated trigger entries on the same target from
        // dealing extra hits.
        StartCoroutine(AddAndRemove(collision.gameObject));
    }

    private IEnumerator AddAndRemove(GameObject obj)
    {
        collided.Add(obj);
        yield return new WaitForSeconds(1);
        collided.Remove(obj);
    }

    public IEnumerator SetPower(int newPower)
    {
        // The new power value is applied at the end of the frame, not at once.
        yield return new WaitForEndOfFrame();
        power = newPower;
    }
}
