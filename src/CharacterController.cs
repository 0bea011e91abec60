/*
 * Moves this object from the input axes each frame, using sprint speed while Left Shift is held,
 * and unlocks the locked cursor on Escape.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour
{
    public float speed = 10.0f;
    public float sprintSpeed = 1000.0f;

    private float translation;
    private float strafe;

    // Use this for initialization
    void Start()
    {
        Cursor.lockState = CursorLockMode.Locked;
    }

    // Update is called once per frame
    void Update()
    {
        float currentSpeed = 1.0f;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            currentSpeed = sprintSpeed;
        }
        else
        {
            currentSpeed = speed;
        }
        // Scaling by deltaTime makes speed per second: axis 1, speed 10, deltaTime 0.02 moves 0.2
        // units.
        translation = Input.GetAxis("Vertical") * currentSpeed * Time.deltaTime; //move forward
        strafe = Input.GetAxis("Horizontal") * currentSpeed * Time.deltaTime;
        transform.Translate(strafe, 0, translation);

        if (Input.GetKeyDown("escape"))
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
