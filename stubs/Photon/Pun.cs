// Stand-in for Photon PUN: a local stand-in server that this client alone connects to.
// A plain replacement written from the game's callers, not Photon itself; nothing goes over a network.
using System.Collections;
using System.Linq;
using Photon.Realtime;
using UnityEngine;

namespace Photon.Realtime
{
    /// <summary>What the PhotonServerSettings asset holds; empty unless the host's settings set it.</summary>
    public class AppSettings
    {
        public string AppIdRealtime = "";
        public string AppIdChat = "";
        public string FixedRegion = "";
    }
}

namespace Photon.Pun
{
    public class ServerSettings
    {
        public AppSettings AppSettings = new AppSettings();
    }

    public class MonoBehaviourPunCallbacks : MonoBehaviour
    {
        public virtual void OnConnectedToMaster()
        {
        }
    }

    public class PhotonView : MonoBehaviour
    {
        /// <summary>The actor number of the client that owns this view.</summary>
        public int OwnerActorNr;

        public bool IsMine => OwnerActorNr == PhotonNetwork.LocalActorNr;
    }

    public static class PhotonNetwork
    {
        public const int LocalActorNr = 1;
        public static ServerSettings PhotonServerSettings { get; } = new ServerSettings();
        public static string CloudRegion { get; private set; }

        /// <summary>Connects to the stand-in server; the next frame every MonoBehaviourPunCallbacks hears OnConnectedToMaster.</summary>
        public static bool ConnectUsingSettings()
        {
            new GameObject("PhotonMono").AddComponent<PhotonHandler>();
            return true;
        }

        /// <summary>Spawns the Resources prefab at that path; its views belong to this client.</summary>
        public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation)
        {
            var player = Object.Instantiate(Resources.Load<GameObject>(prefabName), position, rotation);
            Own(player.transform);
            return player;
        }

        private static void Own(Transform node)
        {
            var view = node.GetComponent<PhotonView>();
            if (view != null)
            {
                view.OwnerActorNr = LocalActorNr;
            }
            for (int i = 0; i < node.childCount; i++)
            {
                Own(node.GetChild(i));
            }
        }

        private class PhotonHandler : MonoBehaviour
        {
            private IEnumerator Start()
            {
                yield return null;
                CloudRegion = PhotonServerSettings.AppSettings.FixedRegion;
                foreach (var callbacks in Engine.Objects.ToArray())
                {
                    var target = callbacks.GetComponent<MonoBehaviourPunCallbacks>();
                    if (target != null && callbacks.activeInHierarchy)
                    {
                        target.OnConnectedToMaster();
                    }
                }
                Destroy(gameObject);
            }
        }
    }
}
