/*
 * Steps a menu through an array of character objects, hiding the shown one and showing its
 * neighbour. The chosen index sits in a static field, so every instance and any other script share
 * one value that outlives this component.
 */
using UnityEngine;

namespace Menu
{
    public class CharacterSelectionMulti : MonoBehaviour
    {
        public GameObject[] characters;
        public static int selectedCharacter;

        // Start is called before the first frame update

        private void Start()
        {
            selectedCharacter = 0;
            characters[selectedCharacter].SetActive(false);
            characters[selectedCharacter].SetActive(true);
        }

        public void NextCharacter()
        {
            characters[selectedCharacter].SetActive(false);
            // Wraps forward: with three characters, index 2 becomes 0.
            selectedCharacter = (selectedCharacter + 1) % characters.Length;
            characters[selectedCharacter].SetActive(true);
        }

        public void PreviousCharacter()
        {
            characters[selectedCharacter].SetActive(false);
            selectedCharacter -= 1;
            // Wraps backward: index 0 becomes Length - 1.
            if (selectedCharacter < 0)
                selectedCharacter += characters.Length;
            characters[selectedCharacter].SetActive(true);
        }
    }
}
