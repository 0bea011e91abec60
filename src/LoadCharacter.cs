using UnityEngine;

public class LoadCharacter : MonoBehaviour
{
    public GameObject[] characterPrefabs;
    public Transform spawnPoint;

    // Start is called before the first frame update
    void Start()
    {
        // Defaults to 0 if nothing was saved. The value must be a valid index into
        // characterPrefabs.
        int selectedCharacter = PlayerPrefs.GetInt("selectedCharacter");
        GameObject prefab = characterPrefabs[selectedCharacter];
        // Named after its prefab, without "(Clone)".
        Utils.Utils.FilterName(Instantiate(prefab, spawnPoint.position, Quaternion.identity));
    }
}
