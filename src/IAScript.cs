/*
 * Drives a regular enemy that chases the nearest player, found through the GetGameObjectsByTag
 * component on the GameController object. When no player is within lookRadius, it patrols random
 * NavMesh points. Each physics step it retargets and then faces and attacks within attackRange,
 * walks toward the target, or patrols. A patrol point is dropped when reached, when a 3-second
 * timer expires, or when the enemy touches an object named Cube. FixedUpdate, AttackPlayer and
 * Knock share the _attackingStatus and _knocked flags, so a knock cancels an attack and halts
 * movement until landing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using Utils;

public class IAScript : MonoBehaviour
{
    public float attackRange;
    private Vector3 walkPoint;
    private bool walkPointSet;
    List<Vector3> corners;
    float randomX, randomZ;


    public Animator animator;
    private static readonly int isWalkingHash = Animator.StringToHash("isWalking");
    private static readonly int isDeadHash = Animator.StringToHash("isDead");
    private static readonly int isAttackHash = Animator.StringToHash("isAttack");
    private static readonly int isTauntHash = Animator.StringToHash("isTaunt");
    private bool _attackingStatus;
    private bool _knocked;
    public bool grounded;

    private Transform _target;
    private NavMeshAgent _agent;
    private Rigidbody _rigidbody;

    private GetGameObjectsByTag _getGameObjectsByTag;

    public Collider collider;

    private float _time;

    public float lookRadius = 6.5f;
    public float patrolRadius = 6f;
    private void Start()
    {
        _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
        // The coroutine runs up to its first yield at once, so the reference is reassigned before
        // Start continues. It then retries each frame while the reference stays null.
        StartCoroutine(SearchGameController());
        _rigidbody = GetComponent<Rigidbody>();
        // The patrol timer starts at 3 seconds.
        _time = 3;
        _agent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        collider = GetComponent<Collider>();

        _attackingStatus = false;
        _knocked = false;

        walkPointSet = false;
        corners = PlaneCoordinates.GetCorner();
        randomX = randomZ = 0f;
    }

    void FixedUpdate()
    {
        if (_knocked)
            return;

        float distance;

        // If the lookup yields null, the resulting NullReferenceException is caught and this
        // physics step is skipped with a warning.
        try
        {
            _target = Utils.Utils.GetClosestPlayer(gameObject, _getGameObjectsByTag).transform;
            distance = Vector3.Distance(_target.transform.position, _agent.transform.position);
        }
        catch(System.NullReferenceException)
        {
            Debug.LogWarning("IAScript: didnt found target");
            return;
        }

        if (distance <= lookRadius)
        {
            // Seeing a target discards any patrol point, so patrolling later resumes with a fresh
            // point.
            walkPointSet = false;
            FaceTarget();

            if (distance < attackRange)
            {
                animator.SetBool(isWalkingHash, false);
                if(!_attackingStatus)
                    StartCoroutine("AttackPlayer");
            }
            else
            {

                animator.SetBool(isWalkingHash, true);
                _agent.SetDestination(_target.position);
            }
        }
        else
        {
            animator.SetBool(isWalkingHash, false);
            Patrolling();
            animator.SetBool(isWalkingHash, true);

            // _time only counts down while patrolling, so chase time does not use up the 3-second
            // patrol limit.
            _time -= Time.deltaTime;
        }
    }

    private void FaceTarget()
    {
        Vector3 direction = (_target.transform.position - transform.position).normalized;
        Quaternion lookRotation = Quaternion.LookRotation(new Vector3(direction.x, 0, direction.z));
        transform.rotation = Quaternion.Slerp(transform.rotation, lookRotation, Time.deltaTime * 5f);
    }

    private void Patrolling()
    {
        animator.SetBool(isWalkingHash, true);

        if (!walkPointSet)
            SearchWalkPoint();

        if (walkPointSet)
            _agent.SetDestination(walkPoint);

        var distanceToWalkPoint = (_agent.transform.position - walkPoint).magnitude;
        // A point is abandoned when within 2 units or after 3 seconds of patrolling. For example,
        // a point 9 units away that is not reached in 3 seconds is replaced, and the timer is
        // reset to 3.
        if(distanceToWalkPoint < 2f || _time <= 0)
        {
            walkPointSet = false;
            _time = 3;
        }
    }

    private void SearchWalkPoint()
    {
        // A failed sample yields Vector3.zero, which is still marked as set and walked toward
        // until the distance or timer check clears it.
        walkPoint = RandomNavmeshLocation(10f);
        walkPointSet = true;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, lookRadius);
    }

    public Vector3 RandomNavmeshLocation(float radius)
    {
        Vector3 randomDirection = Random.insideUnitSphere * radius;
        randomDirection += transform.position;
        NavMeshHit hit;
        Vector3 finalPosition = Vector3.zero;
        // Area mask 1 limits hits to the first NavMesh area, and the search distance equals the
        // radius.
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

        // Any contact with an untagged object counts as landing and releases the wait in Knock.
        if (col.gameObject.CompareTag("Untagged"))
            grounded = true;
    }

    private IEnumerator AttackPlayer()
    {
        // The attack flag is on for 1.05 seconds, followed by a 0.75-second recovery, so a new
        // attack can start at most every 1.8 seconds.
        _attackingStatus = true;
        animator.SetBool(isAttackHash, true);

        yield return new WaitForSeconds(1.05f);

        animator.SetBool(isAttackHash, false);

        yield return new WaitForSeconds(0.75f);

        _attackingStatus = false;
    }

    public IEnumerator Knock(GameObject knocker)
    {
        _knocked = true;
        _attackingStatus = true;
        animator.enabled = false;
        _agent.enabled = false;
        // Stops an AttackPlayer started by its string name, so that coroutine cannot clear
        // _attackingStatus partway through the knock.
        StopCoroutine("AttackPlayer");
        yield return new WaitForEndOfFrame();
        _rigidbody.AddExplosionForce(400, knocker.transform.position, 5000, 1);
        grounded = false;
        // Movement and attacks stay suspended until OnCollisionEnter sets grounded after the push.
        yield return new WaitUntil(() => grounded);
        _knocked = false;
        _attackingStatus = false;
        animator.enabled = true;
        _agent.enabled = true;

    }

    private IEnumerator SearchGameController()
    {
        _getGameObjectsByTag = null;
        while(_getGameObjectsByTag == null)
        {
            _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
            yield return new WaitForEndOfFrame();
        }
    }
}
