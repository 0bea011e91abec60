/*
 * Drives a boss that chases the character picked by the saved selectedCharacter setting. Each
 * physics step it turns toward the target. In attack range it stops and runs a timed attack
 * coroutine; otherwise it walks, or sprints once its timer has run out and the target is more than
 * 10 units away. Knock suspends the animator and NavMeshAgent, lets the Rigidbody fly from an
 * explosion force, and resumes once OnCollisionEnter reports ground. The _attackingStatus and
 * _knocked flags are shared between FixedUpdate and both coroutines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class IABossScript : MonoBehaviour
{
    public float attackRange;
    private Vector3 walkPoint;
    private bool walkPointSet;
    List<Vector3> corners;
    float randomX, randomZ;
    
    private float InitialSpeed;

    public Animator animator;
    private static readonly int isWalkingHash = Animator.StringToHash("isWalking");
    private static readonly int isAttackHash = Animator.StringToHash("isAttack");
    private static readonly int isRunningHash = Animator.StringToHash("isRunning");

    private bool _attackingStatus;
    private bool _knocked;
    public bool grounded;
    public int character;
    float timer;

    private Transform target;
    private NavMeshAgent agent;
    public Collider collider;
    private Rigidbody _rigidbody;
    public float lookRadius = 6.5f;
    public float patrolRadius = 6f;
    void Start()
    {
        _rigidbody = GetComponent<Rigidbody>();
        timer = 3;
        // Values 0 to 3 map to the four named character objects; any other value leaves target
        // unset.
        character = PlayerPrefs.GetInt("selectedCharacter");
        switch (character)
        {
            case 0:
                target = GameObject.Find("Assassin").transform;
                break;
            case 1:
                target = GameObject.Find("Archer").transform;
                break;
            case 2:
                target = GameObject.Find("Mage").transform;
                break;
            case 3:
                target = GameObject.Find("Knight").transform;
                break;
        }

        agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        collider = GetComponent<Collider>();

        _attackingStatus = false;
        _knocked = false;
        // The agent's starting speed, restored as the walking speed whenever the boss is neither
        // attacking nor in range.
        InitialSpeed = agent.speed;
    }

    void FixedUpdate()
    {
        if (!_knocked)
        {
            var distance = Vector3.Distance(target.transform.position, agent.transform.position);
            FaceTarget();

            if (distance < attackRange)
            {
                // Being in range pins the timer at 4, so a sprint can begin only about 4 seconds
                // after the target last left attack range.
                agent.speed = 0;
                timer = 4;
                animator.SetBool(isRunningHash, false);
                animator.SetBool(isWalkingHash, false);
                if (!_attackingStatus)
                {
                    agent.speed = 0;
                    StartCoroutine("AttackPlayer");
                }
            }
            else if (_attackingStatus)
            {
                // While the attack coroutine runs, the boss stays still even if the target has
                // already moved out of range.
                agent.speed = 0;
            }
            else
            {
                agent.speed = InitialSpeed;
                // Example: 4 seconds after leaving range, with the target 12 units away, speed
                // jumps from InitialSpeed to 15 and the running flag is set.
                if (timer <= 0 && distance > 10)
                {
                    animator.SetBool(isRunningHash, true);
                    agent.speed = 15;
                }

                animator.SetBool(isWalkingHash, true);
                agent.SetDestination(target.position);
            }
        }
        // The timer keeps counting down even while the boss is knocked or attacking.
        timer -= Time.deltaTime;
    }

    private void FaceTarget()
    {
        Vector3 direction = (target.transform.position - transform.position).normalized;
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    public Vector3 RandomNavmeshLocation(float radius)
    {
        Vector3 randomDirection = Random.insideUnitSphere * radius;
        randomDirection += transform.position;
        NavMeshHit hit;
        Vector3 finalPosition = Vector3.zero;
        // Area mask 1 limits hits to the first NavMesh area, and the search distance equals
        // radius; with no hit the result stays Vector3.zero.
        if (NavMesh.SamplePosition(randomDirection, out hit, radius, 1))
        {
            finalPosition = hit.position;
        }
        return finalPosition;
    }

    void OnCollisionEnter(Collision col)
    {
        // Walls tag Untagged
        if (col.gameObject.name == "Cube")
            walkPointSet = false;

        // Any contact with an untagged object counts as landing, which is what ends the wait in
        // Knock.
        if (col.gameObject.CompareTag("Untagged"))
            grounded = true;
    }

    private IEnumerator AttackPlayer()
    {
        // Stays true for the 1.4 seconds of the attack, so FixedUpdate cannot start a second
        // AttackPlayer meanwhile.
        _attackingStatus = true;

        animator.SetBool(isAttackHash, true);

        yield return new WaitForSeconds(1.4f);

        animator.SetBool(isAttackHash, false);

        _attackingStatus = false;
    }

    /// <summary>
    /// As for the other enemies: the Rigidbody alone moves the body until it lands, and no attack starts meanwhile.
    /// </summary>
    public IEnumerator Knock(GameObject knocker)
    {
        _knocked = true;
        _attackingStatus = true;
        animator.enabled = false;
        agent.enabled = false;
        yield return new WaitForEndOfFrame();
        // The force is applied at the end of the frame, after the animator and agent have been
        // switched off.
        _rigidbody.AddExplosionForce(400, knocker.transform.position, 5000, 1);
        // Cleared after the push, so the wait below ends only on a ground contact reported after
        // this point.
        grounded = false;
        yield return new WaitUntil(() => grounded);
        _knocked = false;
        _attackingStatus = false;
        animator.enabled = true;
        agent.enabled = true;
    }
}
