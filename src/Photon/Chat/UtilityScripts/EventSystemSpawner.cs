using UnityEngine;
using UnityEngine.EventSystems;

namespace Photon.Chat.UtilityScripts
{
    /// <summary>Instantiates an EventSystem when the game starts.</summary>
    /// <remarks>
    /// Removes the need to add EventSystem manually. Without an EventSystem, the UI can't be used at all.
    /// The Unity UI New Project wizard adds an EventSystem by default. This script does the same when the game starts.
    /// </remarks>
    public class EventSystemSpawner : MonoBehaviour
    {
        /// <summary>If not EventSystem can be found in the scene, a new GameObject with EventSystem will be instantiated.</summary>
        void Start()
        {
            // The check keeps a scene that already has an EventSystem from getting a second one.
            // StandaloneInputModule is added so the new EventSystem receives pointer and keyboard
            // input.
            if (FindObjectOfType<EventSystem>() == null)
            {
                GameObject es = new GameObject("EventSystem");

                es.AddComponent<EventSystem>();
                es.AddComponent<StandaloneInputModule>();
            }
        }
    }
}
