/*
 * Button handler that returns to the main menu scene.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MenuHUD : MonoBehaviour
{

	public void MainMenu ()
	{
		SceneManager.LoadScene("Scenes/Menu");
	}
}
