/*
 * Waits until the final combat scene, then finds the boss and the game music. Once the boss's
 * health reaches zero, it plays a clip, swaps the HUD for the end menu and stops the music.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Victory : MonoBehaviour
{
    public Canvas HUD;
    public Canvas endMenu;
    public AudioSource music;
    public EnemyStatistics boss;
    public AudioSource gameMusic;
    public AudioClip audioclip;

   private void Start()
    {
        // Inspector values for these two are discarded and found at runtime instead.
        gameMusic = null;
        boss = null;
    }
   void Update()
   {
       if (boss == null)
       {
           if (SceneManager.GetActiveScene().name == "Combat final")
           {
               // Takes the first tagged object; the scene must contain objects tagged "Boss" and
               // "Music", or the [0] index throws.
               boss = GameObject.FindGameObjectsWithTag("Boss")[0].gameObject.GetComponent<EnemyStatistics>();
               gameMusic = GameObject.FindGameObjectsWithTag("Music")[0].gameObject.GetComponent<AudioSource>();
           }
       }

       if (boss != null)
       {
           if (boss.enemyHealth <= 0)
           {
               music.PlayOneShot(audioclip, 1.0f);
               // Disabling this object stops Update, so the victory sequence runs once.
               transform.gameObject.SetActive(false);
               endMenu.gameObject.SetActive(true);
               HUD.gameObject.SetActive(false);
               gameMusic.Stop();
           }
       }
   }
}
