using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Publishes world positions of four mesh corners through a static list, so only one instance
/// should exist.
/// </summary>
public class PlaneCoordinates : MonoBehaviour
{
    List<Vector3> globalVertices ;
    List<Vector3> localVertices ;
    public static List<Vector3> cornerVertices;
    private List<int> cornerIDs;

    // Start is called before the first frame update
    void Start()
    {
        List<int> corners = new List<int>();
        corners.Add(0);
        // Indices 0, 10, 110 and 120 assume an 11 by 11 vertex grid; a mesh with fewer vertices
        // throws here.
        corners.Add(10);
        corners.Add(110);
        corners.Add(120);
        cornerIDs = corners;
        globalVertices = new List<Vector3>();
        cornerVertices = new List<Vector3>();
        GetVertices();
        // Cleared so Update does not recompute on the first frame for the setup just done.
        transform.hasChanged = false ;
    }

    // Update is called once per frame
    void Update()
    {
        // To call if plane is moved or rotated
        if ( transform.hasChanged )
        {
            GetVertices();
            transform.hasChanged = false ;
        }
    }

    private void GetVertices()
    {
        // Get vertices from Mesh of gameObject
        localVertices = new List<Vector3>( GetComponent<MeshFilter>().mesh.vertices ) ;
        globalVertices.Clear();

        // Get World Coordinate by applying Matrix of transform on local coordinate
        foreach ( Vector3 v in localVertices )
        {
            globalVertices.Add( transform.TransformPoint( v ) );
        }

        // Cleared in place so callers holding the list from GetCorner see the new values.
        cornerVertices.Clear();
        foreach ( int i in cornerIDs )
        {
            cornerVertices.Add( globalVertices[i] );
        }
    }

    public static List<Vector3> GetCorner() 
    {
        return cornerVertices;
    }

    private void OnDrawGizmosSelected()
    {
        if ( globalVertices == null || cornerVertices == null ) return;

        // Set color to yellow and draw a sphere for evry vertices
        Gizmos.color = Color.yellow;
        foreach ( Vector3 v in globalVertices )
        {
            Gizmos.DrawSphere( v, 0.5f );
        }
        // set color to green and draw a sphere for every corner
        Gizmos.color = Color.green ;
        foreach ( Vector3 v in cornerVertices )
        {
            Gizmos.DrawSphere( v, 0.5f );
        }
    }
}
