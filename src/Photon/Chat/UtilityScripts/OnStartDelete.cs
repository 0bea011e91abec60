using UnityEngine;

namespace Photon.Chat.UtilityScripts
{
    /// <summary>Destroys the GameObject of this component when it starts.</summary>
    public class OnStartDelete : MonoBehaviour
    {
        void Start()
        {
            // This destroys the whole GameObject and its children, not only this component.
            Destroy(this.gameObject);
        }
    }
}
