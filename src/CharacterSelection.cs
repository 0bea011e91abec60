/*
 * Cycles through an array of character objects, hiding the one it leaves and showing the newly
 * selected one. The choice is kept in the static selectedCharacter and written to PlayerPrefs
 * before the next scene loads.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class CharacterSelection : MonoBehaviour
{
    public GameObject[] characters;
    public static int selectedCharacter = 0;

    void Start()
    {
        // Turning it off then on leaves characters[0] active, whatever its state in the scene.
        selectedCharacter = 0;
        characters[selectedCharacter].SetActive(false);
        characters[selectedCharacter].SetActive(true);
    }

    public void NextCharacter()
    {
        characters[selectedCharacter].SetActive(false);
        // Modulo wraps forward: with 4 characters, index 3 becomes 0.
        selectedCharacter = (selectedCharacter + 1) % characters.Length;
        characters[selectedCharacter].SetActive(true);
    }

    public void PreviousCharacter()
    {
        characters[selectedCharacter].SetActive(false);
        selectedCharacter--;
        if(selectedCharacter < 0)
        {
            // Wraps backward: with 4 characters, -1 becomes 3.
            selectedCharacter += characters.Length;
        }
        characters[selectedCharacter].SetActive(true);
    }

    public void StartGame()
    {
        // Stored under "selectedCharacter", which LoadCharacter reads in the next scene.
        PlayerPrefs.SetInt("selectedCharacter", selectedCharacter);
        SceneManager.LoadScene("Scenes/Début");
    }
}
