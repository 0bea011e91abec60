/*
 * Picks random reachable NavMesh points around this object or a given transform. The static
 * Instance is set in Awake, so it refers to the most recently awakened component.
 */
using UnityEngine;
using UnityEngine.AI;

public class GetPoint : MonoBehaviour
{
    public static GetPoint Instance;
    public float range;
    private void Awake()
    {
        Instance = this;
    }

    public bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        // Tries 30 random offsets and returns the first one that snaps to the NavMesh within 10
        // units. It returns false with Vector3.zero only when none of them does.
        for(var i = 0; i < 30; i++)
        {
            // range 10f is a magic value
            if (NavMesh.SamplePosition(center + Random.insideUnitSphere * range, out var hit, 10f, NavMesh.AllAreas))
            {
                result = hit.position;
                return true;
            }
        }
        result = Vector3.zero;
        return false;
    }

    public Vector3 GetRandomPoint(Transform point = null, float radius = 0)
    {
        // A radius of 0 falls back to the range field, and a null point falls back to this
        // object's position.
        if(RandomPoint(point == null? transform.position : point.position, radius == 0? range : radius, out var pos))
        {
            Debug.DrawRay(pos, Vector3.up, Color.black, 1f);
            return pos;
        }
        return Vector3.zero;
    }
}
