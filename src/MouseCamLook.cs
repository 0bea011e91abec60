/*
 * Turns mouse movement into a smoothed, accumulated look angle: pitch rotates this object about
 * its right axis, and yaw rotates the parent character about its up axis.
 */
using UnityEngine;

public class MouseCamLook : MonoBehaviour
{
    [SerializeField]
    public float sensitivity = 5.0f;
    [SerializeField]
    public float smoothing = 2.0f;

    public GameObject character;

    private Vector2 mouseLook;
    private Vector2 smoothV;

    // Use this for initialization
    void Start()
    {
        character = transform.parent.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        Vector2 mouseD = new Vector2(Input.GetAxisRaw("Mouse X"), Input.GetAxisRaw("Mouse Y"));
        mouseD = Vector2.Scale(mouseD, new Vector2(sensitivity * smoothing, sensitivity * smoothing));
        // With smoothing 2, the lerp factor 1/smoothing moves halfway each frame: a previous 0 and
        // a target 10 give 5.
        smoothV.x = Mathf.Lerp(smoothV.x, mouseD.x, 1f / smoothing);
        smoothV.y = Mathf.Lerp(smoothV.y, mouseD.y, 1f / smoothing);
        mouseLook += smoothV;

        transform.localRotation = Quaternion.AngleAxis(-mouseLook.y, Vector3.right);
        character.transform.localRotation = Quaternion.AngleAxis(mouseLook.x, character.transform.up);
    }
}
