/*
 * Spawns the local player's networked avatar in the multiplayer scene. It picks a prefab from the
 * static CharacterSelectionMulti index and places it at a single spawn point with no rotation.
 */
using Menu;
using UnityEngine;
using Photon.Pun;
using UnityEngine.SceneManagement;
using System.IO;

public class GameSetupController : MonoBehaviour
{
    public Transform SpawnPoint1;
    
    void Start()
    {
        CreatePlayer();
    }

    private void CreatePlayer()
    {
        Debug.Log("Creating Player");
        
        // Index to prefab: 0 uses PhotonPlayer1, 1 uses PhotonPlayer3 and 2 uses PhotonPlayer4,
        // while any other value falls back to PhotonPlayer2.
        switch (CharacterSelectionMulti.selectedCharacter)
        {
            case 0:
                // PhotonNetwork.Instantiate loads the prefab by this path from a Resources folder
                // and creates it for every client in the room.
                PhotonNetwork.Instantiate(Path.Combine("PhotonPrefabs", "PhotonPlayer1"), SpawnPoint1.position, Quaternion.identity);
                break;
            case 1:
                PhotonNetwork.Instantiate(Path.Combine("PhotonPrefabs", "PhotonPlayer3"), SpawnPoint1.position, Quaternion.identity);
                break;
            case 2:
                PhotonNetwork.Instantiate(Path.Combine("PhotonPrefabs", "PhotonPlayer4"), SpawnPoint1.position, Quaternion.identity);
                break;
            default:
                PhotonNetwork.Instantiate(Path.Combine("PhotonPrefabs", "PhotonPlayer2"), SpawnPoint1.position, Quaternion.identity);
                break;
        }
    }
}
