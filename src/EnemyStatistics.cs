/*
 * Holds an enemy's combat numbers behind ICharacterStatistics: incoming damage is reduced by
 * armor, health at or below zero starts a death animation and a delayed destroy, and destruction
 * removes the enemy from the GameController's list. Start saves the starting health as the maximum
 * that Heal restores; the other limit getters return current values.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Enemy statistics
/// </summary>
[RequireComponent(typeof(ICharacterStatistics))]
public class EnemyStatistics : MonoBehaviour, ICharacterStatistics
{
    // statistics
    [SerializeField]
    public double enemyHealth;
    private double _maxHealth;
    [SerializeField]
    public double enemySpeed;
    [SerializeField]
    public double enemyStamina;
    [SerializeField]
    public double enemyPower;
    [SerializeField]
    public double enemyArmor;

    // animator
    public Animator animator;
    private static int isDeadHash;
    private NavMeshAgent _agent;

    private void Start()
    {
        StartCoroutine(Utils.Declaration.DeclareEnemy(gameObject));

        _maxHealth = enemyHealth;
        animator = gameObject.GetComponent<Animator>();
        isDeadHash = Animator.StringToHash("isDead");
        _agent = GetComponent<NavMeshAgent>();
    }

    private void OnDestroy()
    {
        try
        {
            // If the GameController object or its GetGameObjectsByTag component is not found, the
            // resulting NullReferenceException is caught and logged as a warning instead of being
            // thrown.
            GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().RemoveEnemy(gameObject);
        }
        catch (System.NullReferenceException)
        {
            Debug.LogWarning("EnemyStatistics: RemoveEnemy failed...");
        }
    }

    private void LateUpdate()
    {
        // LateUpdate runs after every Update, so damage dealt during this frame's Update calls is
        // counted before death is checked.
        if (enemyHealth <= 0)
        {
            Die();
        }
    }

    public void Attack(GameObject target)
    {
        target.GetComponent<ICharacterStatistics>().TakeDamage(GetPower());
    }

    public void TakeDamage(double attackPower)
    {
        // Armor subtracts flatly: power 30 against armor 10 removes 20 health, and power at or
        // below armor removes nothing.
        double damage = attackPower - enemyArmor;
        if (damage > 0)
        {
            enemyHealth -= damage;
        }
    }

    public void Die()
    {
        StartCoroutine(DieAnimation());
        Debug.Log(gameObject.name + " has died...");
    }

    private IEnumerator DieAnimation()
    {
        if (animator != null)
        {
            // Setting the agent speed to zero stops NavMesh movement while the death animation
            // plays.
            _agent.speed = 0;
            animator.SetBool(isDeadHash, true);
        }

        // Waits three seconds before Destroy, which then runs OnDestroy and removes the enemy from
        // the list.
        yield return new WaitForSeconds(3);
        Destroy(gameObject);
    }

    public void Heal()
    {
        enemyHealth = _maxHealth;
    }

    public void Kill()
    {
        enemyHealth = 0;
    }

    // getters

    public double GetHealth()
    {
        return enemyHealth;
    }

    public double GetMaxHealth()
    {
        return _maxHealth;
    }

    public double GetSpeed()
    {
        return enemySpeed;
    }

    public double GetLimitSpeed()
    {
        return enemySpeed;
    }

    public double GetStamina()
    {
        return enemyStamina;
    }

    public double GetMaxStamina()
    {
        return enemyStamina;
    }

    public double GetLimitStamina()
    {
        return enemyStamina;
    }

    public double GetPower()
    {
        return enemyPower;
    }

    public double GetLimitPower()
    {
        return enemyPower;
    }

    public double GetArmor()
    {
        return enemyArmor;
    }

    public double GetLimitArmor()
    {
        return enemyArmor;
    }
}
