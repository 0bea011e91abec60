/*
 * In multiplayer, removes the HUD of players owned by other clients; in single player, removes
 * only this component so the HUD stays.
 */
using UnityEngine;
using Photon.Pun;

public class HUDestruct : MonoBehaviour
{
    private PhotonView _photonView;
    
    void Start()
    {
        _photonView = gameObject.transform.parent.GetComponent<PhotonView>();
    }
        
    void Update()
    {
        // Looked up again every frame; the parent must carry a PhotonView.
        _photonView = gameObject.transform.parent.GetComponent<PhotonView>();
        if (PlayerMotor.isMultijoueur)
        {
            if (!_photonView.IsMine)
            {
                Destroy(gameObject);
            }
        }
        else
        {
            // Only this script is removed; the HUD object itself stays.
            Destroy(this);
        }
        
    }
}
