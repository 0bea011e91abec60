/*
 * Menu button handlers. Only the multiplayer path sets the static PlayerMotor.isMultijoueur flag,
 * which other scripts read to branch on networking.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChooseGameMenu : MonoBehaviour
{
    public void PlaySolo()
    {
        SceneManager.LoadScene("Scenes/Player Choice");
    }
    public void PlayMulti()
    {
        PlayerMotor.isMultijoueur = true;
        SceneManager.LoadScene("Scenes/PlayerChoiceMulti");
    }
}
