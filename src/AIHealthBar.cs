/*
 * Keeps a world-space slider showing the parent enemy's health and turns it toward a player's
 * camera. Start reads the parent's ICharacterStatistics, and a coroutine waits for the
 * GetGameObjectsByTag component on the GameController. Each Update copies the health into the
 * slider, then Display either looks for the closest player or, once linked, orients the bar.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class AIHealthBar : MonoBehaviour
{
  // Object Attributes
  public Slider slider;
  private GameObject _enemy;
  private ICharacterStatistics _enemyStatistics;

  // Camera Target
  private GameObject _player;
  private bool _linked;
  private Camera _playerCamera;
  private GetGameObjectsByTag _getGameObjectsByTag;
  
  private void Start()
  {
    // Player Pointer
    _linked = false;
    StartCoroutine(SearchGameController());
    
    // Enemy Life
    slider = gameObject.GetComponentInChildren<Slider>();
    _enemy = gameObject.transform.parent.gameObject;
    _enemyStatistics = _enemy.GetComponent<ICharacterStatistics>();
    
    // The maximum is the health at Start, so the bar starts full.
    slider.maxValue = _enemyStatistics.GetHealth();
    slider.value = _enemyStatistics.GetHealth();
  }

  private void Update()
  {
    slider.value = _enemyStatistics.GetHealth();
    Display();
  }
  
  private IEnumerator SearchGameController()
  {
    _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
    while (_getGameObjectsByTag == null)
    {
      _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
      yield return new WaitForEndOfFrame();
    }
  }
  
  // Displayer
  private void Display()
  {
    // Until a player is found, the search repeats every frame. Once linked, that player's camera
    // is kept and no other player is chosen.
    if (!_linked)
    {
      _player = Utils.Utils.GetClosestPlayer(gameObject, _getGameObjectsByTag);
      if (_player != null)
      {
        _playerCamera = _player.GetComponent<PlayerMotor>().playerCamera;
        _linked = true;
      }
    }
    else
    {
      // Aiming at a point along the camera's back axis, with the camera's up as up, keeps the bar
      // parallel to the camera's view plane.
      transform.LookAt(transform.position + _playerCamera.transform.rotation * Vector3.back, _playerCamera.transform.rotation * Vector3.up);
    }
  }
}
