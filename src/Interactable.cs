/*
 * Base class for objects a player triggers by coming close. Each frame, until used is true, Update
 * picks the nearest registered player closer than interactDist and passes it to the virtual
 * Action. Subclasses override Action and Used and set used to stop the checks. The player list
 * comes from the GetGameObjectsByTag component on the GameController.
 */
using System.Collections;
using UnityEngine;

public class Interactable : MonoBehaviour
{
   private GetGameObjectsByTag _getGameObjectsByTag;
   private GameObject _closest;
   protected Animator Animator;
   protected int AnimationId;
   private float _closestDist;
   [SerializeField] private float interactDist;
   private bool _lootable;
   public bool used;

   private void Start()
   {
      // Game Data
      _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
      // The coroutine clears the reference and searches again once per frame until the component
      // is found.
      StartCoroutine(SearchGameController());
      
      // Getter
       _closest = null;

       // Action
       _lootable = false;
       
       // Used
       used = false;
   }

   private void Update()
   {
      if (_getGameObjectsByTag == null)
      {
         _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
      }
      
      if (!used)
      {
         _lootable = false;
         
         // Get Closest Player
         _closest = null;
         // Starting the best distance at interactDist means only players inside the range can win.
         // With the <= test, a later player at an equal distance replaces an earlier one. Action
         // then runs every frame that a player stays in range, until used is set.
         _closestDist = interactDist;

         foreach (var player in _getGameObjectsByTag.GetPlayers())
         {
            float distance = Vector3.Distance(player.transform.position, transform.position);
            if (distance < interactDist && distance <= _closestDist)
            {
               _lootable = true;
               _closest = player;
               _closestDist = distance;
            }
         }
         
         // Action :
         if (_lootable) Action(_closest);
      }
   }

   /// <summary>
   /// A fallback for subclasses that do not override Action; it only logs a warning.
   /// </summary>
   protected virtual void Action(GameObject player)
   {
      Debug.LogWarning("Interactable: No action associated with " + gameObject.name);
   }

   public virtual void Used(GameObject user)
   {
      Debug.LogWarning("Interactable: No use associated with " + gameObject.name);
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
