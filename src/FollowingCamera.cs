/*
 * Keeps the camera at a fixed world offset from a player object, and in multiplayer turns off
 * cameras that belong to other clients' players.
 */
using UnityEngine;
using Photon.Pun;

public class FollowingCamera : MonoBehaviour
{
    [SerializeField] private GameObject player;

    private Vector3 _playerPosition;

    private Vector3 _offset;

    [SerializeField] private PhotonView PV;
    // Start is called before the first frame update
    void Start()
    {
        if (PlayerMotor.isMultijoueur && !PV.IsMine)
        {
            // The Camera lives on this same object, so this deactivates the whole object and its
            // LateUpdate no longer runs.
            gameObject.GetComponent<Camera>().gameObject.SetActive(false);
        }

        // The offset is captured once, so turning the player never turns or swings the camera.
        _offset = transform.position - player.transform.position;
    }

    private void LateUpdate()
    {
        _playerPosition = player.transform.position;
        
        transform.position = _playerPosition + _offset;
    }
}
