using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What happens when an enemy collides with a weapon that can hurt the player/enemy (and triggers).
/// </summary>
[RequireComponent(typeof(Collider))]
public class EnemyWeapon : MonoBehaviour
{
    [SerializeField]
    private GameObject _owner;

    private ICharacterStatistics _statistics;
    private Animator _animator;

    private static int isAttackHash;
    private bool _isAttack;

    /// <summary>
    /// Seconds an object stays in _collided after a hit, chosen per owner name.
    /// </summary>
    private float _delay;
    private List<GameObject> _collided;

    private void Start()
    {
        Utils.Utils.FilterName(gameObject);

        // Stats and animator come from the owner, not the weapon object.
        _owner = Utils.GetOwner.GetDirectOwner(gameObject);
        _statistics = _owner.GetComponent<ICharacterStatistics>();
        _animator = _owner.GetComponent<Animator>();
        isAttackHash = Animator.StringToHash("isAttack");

        _collided = new List<GameObject>();

        // Bug: a sword attack that connects to an enemy will deal damage after every attack animation, until the sword does not collide.
        //      As a solution, we add a delay before the next attack (by analyzing attack animation).
        if (_owner.name.Contains("Squelette_crete"))
        {
            // This test must stay before the plain Squelette one, which this name would also
            // match.
            _delay = 1.05f;
        }
        else if (_owner.name.Contains("Squelette"))
        {
            _delay = 0.6f;
        }
        else if (_owner.name.Contains("LowPolySkeleton"))
        {
            _delay = 1.0f;
        }
        else if (_owner.name.Contains("Golem"))
        {
            _delay = 1.5f;
        }
        else if (_owner.name.Contains("Wizard"))
        {
            _delay = 1.13f;
        }
        else
        {
            // Unknown owners fall back to 1 second and log a warning.
            _delay = 1.0f;
            Debug.LogWarning("EnemyWeapon: not founded " + _owner.name + " for delay");
        }
    }

    private void Update()
    {
        // Triggers count only while the owner's isAttack flag was set at the last Update.
        _isAttack = _animator.GetBool(isAttackHash);
    }

    private void OnTriggerEnter(Collider collision)
    {
        if (_isAttack)
        {
            GameObject target = collision.gameObject;
            if (target != _owner)
            {
                if (target.CompareTag("Enemy") || target.CompareTag("Player"))
                {
                    if (Utils.Utils.NotInList(_collided, target))
                    {
                        Debug.Log(_owner.name  + " attacked " + collision.gameObject.name);

                        _statistics.Attack(target);
                        // Each hit schedules removal after _delay, and the same target is gated by
                        // _collided until then.
                        StartCoroutine(AddAndRemove(target));
                    }
                }
            }
        }
    }

    private IEnumerator AddAndRemove(GameObject obj)
    {
        _collided.Add(obj);
        Debug.Log("Delay for " + _owner.name + ": " + _delay);
        yield return new WaitForSeconds(_delay);
        _collided.Remove(obj);
    }
}
