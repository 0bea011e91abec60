/*
 * A potion that drifts toward a nearby player and, on contact, grants a random bonus and destroys
 * itself. Start sets the ranges, speed and bonuses and finds the player registry. Each Update
 * checks every registered player: within the pickup range it applies the bonus, and within the
 * attraction range it moves closer.
 */
using System.Collections;
using UnityEngine;

public class PotionEngine : MonoBehaviour
{
    public int bonusHealth;
    public int bonusSpeed;
    public int bonusStamina;

    /// <summary>
    /// Attraction range, pickup range and per-frame step, in world units.
    /// </summary>
    private float _distance, _minDistance, _speed;

    private GetGameObjectsByTag _getGameObjectsByTag;

    private void Start()
    {
        // Attraction
        _distance = 2.5f;
        _minDistance = 0.8f;
        _speed = 0.05f;

        // These replace any inspector values with 5.
        bonusHealth = 5;
        bonusSpeed = 5;
        bonusStamina = 5;

        // Get Data
        _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
        // The coroutine clears the reference and keeps searching once per frame until the
        // component is found.
        StartCoroutine(SearchGameController());
    }

    private void Update()
    {
        foreach (var player in _getGameObjectsByTag.GetPlayers())
        {
            float distance = Vector3.Distance(transform.position, player.transform.position);
            // Pickup is checked before attraction, so a player within 0.8 units takes the potion
            // instead of pulling it.
            if (distance < _minDistance)
            {
                // The bonus type follows the object's name: PotionRed gives health, PotionBlue
                // gives speed, and any other name gives stamina.
                if (gameObject.name == "PotionRed")
                {
                    // The integer Range excludes its maximum, so a bonus of 5 yields 4, 5 or 6.
                    player.GetComponent<PlayerStatistics>().ApplyBonusHealth(Random.Range(bonusHealth - 1, bonusHealth + 2));
                }
                else if (gameObject.name == "PotionBlue")
                {
                    player.GetComponent<PlayerStatistics>().ApplyBonusSpeed(Random.Range(bonusSpeed - 1, bonusSpeed + 2));
                }
                else
                {
                    player.GetComponent<PlayerStatistics>().ApplyBonusStamina(Random.Range(bonusStamina - 1, bonusStamina + 2));
                }
                // Destroy only takes effect at frame end, so the loop stops here: one player takes
                // the bonus.
                Destroy(gameObject);
                break;
            }
            else if (distance < _distance)
            {
                // Move to the player
                transform.position = Vector3.MoveTowards(transform.position, player.transform.position, _speed);
                // The step is applied once per frame, and the speed grows by 0.1 per second, so
                // the pull gets faster the longer a player stays in range. Several players in
                // range each pull the potion in turn within one frame.
                _speed += 0.1f * Time.deltaTime;
            }
        }
        
    }

    private IEnumerator SearchGameController()
    {
        _getGameObjectsByTag = null;
        while (_getGameObjectsByTag == null)
        {
            _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
            yield return new WaitForEndOfFrame();
        }
    }
}
