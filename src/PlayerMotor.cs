/*
 * Drives a player character from keyboard and mouse each frame. Update snapshots every animator
 * flag, then for each key calls either its move method or its matching stop method, passing in the
 * snapshot values. Move methods set animator flags and shift the transform in local space with
 * Translate; in multiplayer, a copy not owned by this client still sets flags but returns before
 * moving. The body turns toward the point under the mouse on a horizontal plane at its own height,
 * while attacks and jumps run as coroutines that hold a flag for one second.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;

public class PlayerMotor : MonoBehaviour
{
    // declare private variables
    private Animator animator;
    /// <summary>
    /// Animator parameter IDs, filled once in Start with Animator.StringToHash so the per-frame
    /// GetBool and SetBool calls skip hashing the name strings.
    /// </summary>
    private int isWalkingHash;
    private int isRunningHash;
    private int isRunningBackHash;
    private int isJumpingHash;
    private int isForwardRightHash;
    private int isForwardLeftHash;
    private int isBackwardRightHash;
    private int isBackwardLeftHash;
    private int isRunningRightHash;
    private int isRunningLeftHash;
    private int isWalkForwardRightHash;
    private int isWalkForwardLeftHash;
    private int isWalkBackwardRightHash;
    private int isWalkBackwardLeftHash;
    private int isWalkingRightHash;
    private int isWalkingLeftHash;
    private int isSwordAttackingHash;
    private int isShieldAttackingHash;
    private int isTakingDamageHash;
    private int isDeadHash;
    public float walkSpeed = 3;
    public float runSpeed = 7;
    public Vector3 jumpSpeed;

    /// <summary>
    /// Unity key names passed to Input.GetKey and GetKeyDown; as public fields they can be remapped
    /// in the inspector.
    /// </summary>
    public string inputFront = "z";
    public string inputBack = "s";
    public string inputRun = "left shift";
    public string inputRight = "d";
    public string inputLeft = "q";
    public string inputJump = "space";
    public string inputSwordAttack = "mouse 0";
    public string inputShieldAttack = "mouse 1";

    /// <summary>
    /// Read only when isMultijoueur is true; every check tests that flag first and short-circuits,
    /// so single-player needs no PhotonView.
    /// </summary>
    [SerializeField] private PhotonView PV;
    /// <summary>
    /// Static, so one assignment switches every PlayerMotor between single-player and networked
    /// behaviour.
    /// </summary>
    public static bool isMultijoueur = false;

    /// <summary>
    /// Minimum horizontal offset, on x or z, between the cursor point and the body before the body
    /// turns; Start overwrites any inspector value with 1.
    /// </summary>
    public float deadZone;

    public Camera playerCamera;
    /// <summary>
    /// Kept between frames: when the camera ray misses the plane, the debug line still uses the
    /// last hit point.
    /// </summary>
    private Vector3 pointToLook;

    private void Start()
    {
        // Needs an Animator on the same object; every other method reads or writes flags through
        // it.
        animator = GetComponent<Animator>();
        deadZone = 1f;

        isWalkingHash = Animator.StringToHash("isWalking");
        isRunningHash = Animator.StringToHash("isRunning");
        isRunningBackHash = Animator.StringToHash("isRunningBack");
        isJumpingHash = Animator.StringToHash("isJumping");
        isForwardRightHash = Animator.StringToHash("isForwardRight");
        isForwardLeftHash = Animator.StringToHash("isForwardLeft");
        isBackwardRightHash = Animator.StringToHash("isBackwardRight");
        isBackwardLeftHash = Animator.StringToHash("isBackwardLeft");
        isRunningRightHash = Animator.StringToHash("isRunningRight");
        isRunningLeftHash = Animator.StringToHash("isRunningLeft");
        isWalkForwardRightHash = Animator.StringToHash("isWalkForwardRight");
        isWalkForwardLeftHash = Animator.StringToHash("isWalkForwardLeft");
        isWalkBackwardRightHash = Animator.StringToHash("isWalkBackwardRight");
        isWalkBackwardLeftHash = Animator.StringToHash("isWalkBackwardLeft");
        isWalkingRightHash = Animator.StringToHash("isWalkingRight");
        isWalkingLeftHash = Animator.StringToHash("isWalkingLeft");
        isSwordAttackingHash = Animator.StringToHash("isSwordAttacking");
        isShieldAttackingHash = Animator.StringToHash("isShieldAttacking");
        isTakingDamageHash = Animator.StringToHash("isTakingDamage");
        isDeadHash = Animator.StringToHash("isDead");
    }

    void Update()
    {
        // Snapshot of every flag at the start of the frame. Calls below get these values, not ones
        // changed by SetBool earlier in the same frame: pressing forward and run together, Walk
        // sets isWalking but Run still sees false, so the run speed starts one frame later.
        bool isWalking = animator.GetBool(isWalkingHash);
        bool isRunning = animator.GetBool(isRunningHash);
        bool isRunningBack = animator.GetBool(isRunningBackHash);
        bool isJumping = animator.GetBool(isJumpingHash);
        bool isForwardRight = animator.GetBool(isForwardRightHash);
        bool isForwardLeft = animator.GetBool(isForwardLeftHash);
        bool isBackwardRight = animator.GetBool(isBackwardRightHash);
        bool isBackwardLeft = animator.GetBool(isBackwardLeftHash);
        bool isRunningRight = animator.GetBool(isRunningRightHash);
        bool isRunningLeft = animator.GetBool(isRunningLeftHash);
        bool isWalkForwardRight = animator.GetBool(isWalkForwardRightHash);
        bool isWalkForwardLeft = animator.GetBool(isWalkForwardLeftHash);
        bool isWalkBackwardRight = animator.GetBool(isWalkBackwardRightHash);
        bool isWalkBackwardLeft = animator.GetBool(isWalkBackwardLeftHash);
        bool isWalkingRight = animator.GetBool(isWalkingRightHash);
        bool isWalkingLeft = animator.GetBool(isWalkingLeftHash);
        bool isSwordAttacking = animator.GetBool(isSwordAttackingHash);
        bool isShieldAttacking = animator.GetBool(isShieldAttackingHash);
        bool isTakingDamage = animator.GetBool(isTakingDamageHash);
        bool isDead = animator.GetBool(isDeadHash);

        // A jump needs the key pressed this frame and ground within one unit under the pivot; the
        // coroutine is started by name, so the string must match the method name Jump.
        if(Input.GetKeyDown(inputJump) && isGrounded())
            StartCoroutine("Jump");

        // Each key has a held branch and a released branch, and exactly one of the pair runs every
        // frame.
        if (Input.GetKey(inputFront))
        {
            Walk(isRunningBack, isJumping);
        }

        if (!Input.GetKey(inputFront))
        {
            StopWalking(isWalking, isWalkForwardRight, isWalkForwardLeft, isWalkBackwardRight, 
                isWalkBackwardLeft, isWalkingRight, isWalkingLeft);
        }

        if (Input.GetKey(inputRun))
        {
            Run(isWalking, isJumping);
        }

        if (!Input.GetKey(inputRun))
        {
            StopRunning(isWalking, isRunning, isRunningBack, isForwardRight, isForwardLeft, isBackwardRight, 
                isBackwardLeft, isRunningRight, isRunningLeft);
        }

        if (Input.GetKey(inputBack))
        {
            WalkBack(isWalking, isJumping);
        }

        if (!Input.GetKey(inputBack))
        {
            StopWalkBack(isRunningBack);
        }

        if (Input.GetKey(inputRight))
        {
            GoingRight(isWalking, isRunning, isJumping);
        }

        if(!Input.GetKey(inputRight))
        {
            StopGoingRight(isWalkingRight, isRunningRight);
        }

        if (Input.GetKey(inputLeft))
        {
            GoingLeft(isWalking, isRunning, isJumping);
        }

        if (!Input.GetKey(inputLeft))
        {
            StopGoingLeft(isWalkingLeft, isRunningLeft);
        }

        // Restarts are blocked while the snapshot still shows the attack flag, which the coroutine
        // holds true for one second.
        if(Input.GetKeyDown(inputSwordAttack) && !isSwordAttacking)
        {
            StartCoroutine("SwordAttack");
        }

        if (Input.GetKeyDown(inputShieldAttack) && !isShieldAttacking)
        {
            StartCoroutine("ShieldAttack");
        }

        // Rotation stops once isDead is set, which Death does.
        if (!isDead) {
            PerformRotation();
        }


    }

    private bool isGrounded()
    {
        // Casts one unit straight down from the pivot; any collider in reach counts as ground, so
        // the pivot must sit less than one unit above the floor.
        return Physics.Raycast(transform.position, Vector3.down, 1);
    }

    /// <summary>
    /// Called only while forward is held. Moves forward at walkSpeed along local z unless the
    /// snapshot shows backing up; each corner case adds a small diagonal nudge of walkSpeed / 100,
    /// which with the default 3 is 0.03 units per second on each axis. On a remote copy the first
    /// ownership check reached returns from the whole method, so later flags in it are not set.
    /// </summary>
    private void Walk(bool isRunningBack, bool isJumping)
    {
        // If the character is walking and not going backwards, then walk forward
        if (!isRunningBack)
        {
            animator.SetBool(isWalkingHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;

            transform.Translate(0, 0, walkSpeed * Time.deltaTime);
        }

        if(Input.GetKey(inputRight) && Input.GetKey(inputFront))
        {
            if (!isJumping)
                animator.SetBool(isWalkForwardRightHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;

            transform.Translate(walkSpeed/100 * Time.deltaTime, 0, walkSpeed/100 * Time.deltaTime);
        }

        if (Input.GetKey(inputLeft) && Input.GetKey(inputFront))
        {
            if (!isJumping)
                animator.SetBool(isWalkForwardLeftHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(-walkSpeed / 100 * Time.deltaTime, 0, walkSpeed / 100 * Time.deltaTime);
        }

        // Walk runs only while forward is held, so this and the next block need forward and back
        // held together.
        if (Input.GetKey(inputBack) && Input.GetKey(inputRight))
        {
            if (!isJumping)
                animator.SetBool(isWalkBackwardRightHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(walkSpeed / 100 * Time.deltaTime, 0, -walkSpeed / 100 * Time.deltaTime);
        }

        if (Input.GetKey(inputBack) && Input.GetKey(inputLeft))
        {
            if (!isJumping)
                animator.SetBool(isWalkBackwardLeftHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(-walkSpeed / 100 * Time.deltaTime, 0, -walkSpeed / 100 * Time.deltaTime);
        }
    }

    /// <summary>
    /// Clears the forward-walk flag and each diagonal walk flag, but keeps a forward diagonal while
    /// its side-walk flag is still set, and a backward diagonal while that flag is set and back is
    /// held.
    /// </summary>
    private void StopWalking(bool isWalking, bool isWalkForwardRight, bool isWalkForwardLeft, bool isWalkBackwardRight,
        bool isWalkBackwardLeft, bool isWalkingRight, bool isWalkingLeft)
    {
        if (isWalking)
            animator.SetBool(isWalkingHash, false);

        if (isWalkForwardRight && !isWalkingRight)
            animator.SetBool(isWalkForwardRightHash, false);

        if (isWalkForwardLeft && !isWalkingLeft)
            animator.SetBool(isWalkForwardLeftHash, false);

        if (isWalkBackwardRight && !(isWalkingRight && Input.GetKey(inputBack)))
            animator.SetBool(isWalkBackwardRightHash, false);

        if (isWalkBackwardLeft && !(isWalkingLeft && Input.GetKey(inputBack)))
            animator.SetBool(isWalkBackwardLeftHash, false);
    }

    /// <summary>
    /// Backs up only when the snapshot shows no forward walk. Holding run gives full walkSpeed,
    /// otherwise half: with the default 3, that is 3 or 1.5 units per second along negative local
    /// z. The back flag is set either way unless jumping.
    /// </summary>
    private void WalkBack(bool isWalking, bool isJumping)
    {
        if (!isWalking)
        {
            if(!isJumping)
                animator.SetBool(isRunningBackHash, true);

            if (Input.GetKey(inputRun))
            {
                if (isMultijoueur && !PV.IsMine)
                    return;

                transform.Translate(0, 0, -walkSpeed * Time.deltaTime);
            }
            else
            {
                if (isMultijoueur && !PV.IsMine)
                    return;

                transform.Translate(0, 0, -(walkSpeed / 2) * Time.deltaTime);
            }
               
        }
    }

    private void StopWalkBack(bool isRunningBack)
    {
        if (isRunningBack)
            animator.SetBool(isRunningBackHash, false);
    }

    /// <summary>
    /// Called while run is held. The forward boost needs isWalking from the snapshot, that is
    /// forward held on an earlier frame, and adds to Walk's own move: with defaults, 3 + 7 = 10
    /// units per second forward. Diagonal blocks fire whenever their keys are held, adding runSpeed
    /// / 2, or 3.5, on each axis.
    /// </summary>
    private void Run(bool isWalking, bool isJumping)
    {
        if (isWalking)
        {
            if(!isJumping)
                animator.SetBool(isRunningHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
 
            transform.Translate(0, 0, runSpeed * Time.deltaTime);
        }

        if (Input.GetKey(inputRight) && Input.GetKey(inputFront))
        {
            if (!isJumping)
                animator.SetBool(isForwardRightHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(runSpeed/2 * Time.deltaTime, 0, runSpeed/2 * Time.deltaTime);
        }

        if (Input.GetKey(inputLeft) && Input.GetKey(inputFront))
        {
            if (!isJumping)
                animator.SetBool(isForwardLeftHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(-runSpeed/2 * Time.deltaTime, 0, runSpeed/2 * Time.deltaTime);
        }

        if (Input.GetKey(inputBack) && Input.GetKey(inputRight))
        {
            if (!isJumping)
                animator.SetBool(isBackwardRightHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(runSpeed/2 * Time.deltaTime, 0, -runSpeed/2 * Time.deltaTime);
        }

        if (Input.GetKey(inputBack) && Input.GetKey(inputLeft))
        {
            if (!isJumping)
                animator.SetBool(isBackwardLeftHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(-runSpeed/2 * Time.deltaTime, 0, -runSpeed/2 * Time.deltaTime);
        }

    }

    /// <summary>
    /// Clears the run flag, and each diagonal run flag unless its run direction and the matching
    /// side-run flag are both still set.
    /// </summary>
    private void StopRunning(bool isWalking, bool isRunning, bool isRunningBack, bool isForwardRight, bool isForwardLeft, 
        bool isBackwardRight, bool isBackwardLeft, bool isRunningRight, bool isRunningLeft)
    {
        if (isRunning || !isWalking)
            animator.SetBool(isRunningHash, false);

        if (isForwardRight && !(isRunning && isRunningRight))
            animator.SetBool(isForwardRightHash, false);

        if (isForwardLeft && !(isRunning && isRunningLeft))
            animator.SetBool(isForwardLeftHash, false);

        if (isBackwardRight && !(isRunningBack && isRunningRight))
           animator.SetBool(isBackwardRightHash, false);

        if (isBackwardLeft && !(isRunningBack && isRunningLeft))
            animator.SetBool(isBackwardLeftHash, false);
    }

    /// <summary>
    /// Sideways move along local x: runSpeed with run held, walkSpeed otherwise. The run flag is
    /// set even mid-jump, while the walk flag is skipped during a jump. Holding forward and right
    /// with defaults moves 3 on z plus 3 on x, plus Walk's 0.03 nudge on each.
    /// </summary>
    private void GoingRight(bool isWalking, bool isRunning, bool isJumping)
    {
         if (Input.GetKey(inputRun))
         {      
            animator.SetBool(isRunningRightHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;

            transform.Translate(runSpeed * Time.deltaTime, 0, 0);
         }
         else
         {
            if (!isJumping)
                animator.SetBool(isWalkingRightHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;

            transform.Translate(walkSpeed * Time.deltaTime, 0, 0);
         }
     }

     /// <summary>
     /// Mirror of GoingRight on negative local x, except that both flags are skipped while jumping.
     /// </summary>
     private void GoingLeft(bool isWalking, bool isRunning, bool isJumping)
    {
        if (Input.GetKey(inputRun))
        {
            if (!isJumping)
                animator.SetBool(isRunningLeftHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(-runSpeed * Time.deltaTime, 0, 0);
        }
        else
        {
            if (!isJumping)
                animator.SetBool(isWalkingLeftHash, true);

            if (isMultijoueur && !PV.IsMine)
                return;
            
            transform.Translate(-walkSpeed * Time.deltaTime, 0, 0);
        }


    }

     /// <summary>
     /// Called only while right is released, so both key tests always pass and each flag is cleared
     /// whenever it is set.
     /// </summary>
     private void StopGoingRight(bool isWalkingRight, bool isRunningRight)
     {       
         if (isRunningRight)
         {
            if (!Input.GetKey(inputRight) || !Input.GetKey(inputRun))
                animator.SetBool(isRunningRightHash, false);
         }

         if (isWalkingRight && !Input.GetKey(inputRight))
            animator.SetBool(isWalkingRightHash, false);
     }

    /// <summary>
    /// Same as StopGoingRight, for the left side.
    /// </summary>
    private void StopGoingLeft(bool isWalkingLeft, bool isRunningLeft)
    {
        if (isRunningLeft)
        {
            if (!Input.GetKey(inputRun) || !Input.GetKey(inputLeft))
                animator.SetBool(isRunningLeftHash, false);
        }

        if (isWalkingLeft && !Input.GetKey(inputLeft))
            animator.SetBool(isWalkingLeftHash, false);
    }

    /// <summary>
    /// Turns the body about the vertical axis only, toward the cursor's point on a horizontal plane
    /// through the body's height. Example: with deadZone 1, a point 0.5 off on x and 0.8 on z
    /// leaves the facing unchanged, while 1.2 off on x turns it. A remote copy in multiplayer never
    /// turns here.
    /// </summary>
    private void PerformRotation() {
        // playerCamera must be assigned, or this line throws.
        Ray cameraRay = playerCamera.ScreenPointToRay(Input.mousePosition);

        // Normal up through (0, y, 0) gives the plane at the body's height, whatever the body's x
        // and z.
        Vector3 planeOrigin = new Vector3(0, transform.position.y, 0);
        Plane rotationPlane = new Plane(Vector3.up, planeOrigin);

        float distance;

        // If the ray hits the plane
        if (rotationPlane.Raycast(cameraRay, out distance)) {
            pointToLook = cameraRay.GetPoint(distance);
            if (Mathf.Abs(pointToLook.x - transform.position.x) >= deadZone || Mathf.Abs(pointToLook.z - transform.position.z) >= deadZone) {
                if (isMultijoueur && !PV.IsMine)
                    return;
                // The aim point keeps the body's own y, so LookAt never tilts it.
                transform.LookAt(new Vector3(pointToLook.x, transform.position.y, pointToLook.z));
            }
        }

        // Scene-view debug line, drawn even when the ray misses, using the stored point.
        Debug.DrawLine(cameraRay.origin, pointToLook, Color.red);

    }

    /// <summary>
    /// Holds the sword flag for one second of scaled time; Update won't start another while it is
    /// set.
    /// </summary>
    IEnumerator SwordAttack()
    {
        animator.SetBool(isSwordAttackingHash, true);
        yield return new WaitForSeconds(1.0f);
        animator.SetBool(isSwordAttackingHash, false);
    }

    /// <summary>
    /// Same one-second pattern, for the shield flag.
    /// </summary>
    IEnumerator ShieldAttack()
    {
        animator.SetBool(isShieldAttackingHash, true);
        yield return new WaitForSeconds(1.0f);
        animator.SetBool(isShieldAttackingHash, false);
    }

    /// <summary>
    /// Sets the death flag, which stops PerformRotation in Update; movement and attack input still
    /// run.
    /// </summary>
    void Death()
    {
        animator.SetBool(isDeadHash, true);
    }

    IEnumerator Jump()
    {
        // The jump flag drops after one second whether or not the body has landed, and the next
        // jump waits only on isGrounded. Needs a Rigidbody on this object.
        animator.SetBool(isJumpingHash, true);
        // Only the vertical velocity is replaced, keeping horizontal velocity. Update starts a jump
        // only on the ground, and a remote copy is launched by its owner alone.
        Vector3 velocity = this.gameObject.GetComponent<Rigidbody>().velocity;
        // Only jumpSpeed.y is used; its x and z are ignored.
        velocity.y = jumpSpeed.y;
        if (!isMultijoueur || PV.IsMine)
            this.gameObject.GetComponent<Rigidbody>().velocity = velocity;
        yield return new WaitForSeconds(1.0f);
        animator.SetBool(isJumpingHash, false);
    }

}
