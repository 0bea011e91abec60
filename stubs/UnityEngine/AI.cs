// Stand-in for the Unity engine's AI: NavMeshSurface, NavMesh and NavMeshAgent.
// A plain replacement written from the game's callers, not Unity itself: no path finding.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        internal static List<Bounds> Baked = new List<Bounds>();

        /// <summary>The nearest baked point within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            float best = maxDistance;
            bool found = false;
            foreach (var top in Baked)
            {
                var point = new Vector3(Mathf.Clamp(sourcePosition.x, top.min.x, top.max.x), top.max.y, Mathf.Clamp(sourcePosition.z, top.min.z, top.max.z));
                float distance = Vector3.Distance(point, sourcePosition);
                if (distance <= best)
                {
                    best = distance;
                    hit.position = point;
                    found = true;
                }
            }
            return found;
        }
    }

    public class NavMeshSurface : Behaviour
    {
        /// <summary>Bakes the tops of the scene's solid colliders that no rigidbody moves.</summary>
        public void BuildNavMesh()
        {
            NavMesh.Baked = Physics.Colliders().Where(c => !c.isTrigger && c.attachedRigidbody == null).Select(c => c.bounds).ToList();
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public Vector3 destination;
        public bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        /// <summary>Moves each enabled agent straight toward its destination on the ground plane.</summary>
        internal static void StepAll()
        {
            foreach (var agent in Engine.Objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<NavMeshAgent>()).Where(a => a != null && a.enabled && a.hasPath).ToList())
            {
                var position = agent.transform.position;
                var target = new Vector3(agent.destination.x, position.y, agent.destination.z);
                agent.transform.position = Vector3.MoveTowards(position, target, agent.speed * Time.deltaTime);
            }
        }
    }
}
