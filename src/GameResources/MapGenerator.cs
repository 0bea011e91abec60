/*
 * Builds one or more grids of room prefabs when the scene starts. Start first fills a mapSize by
 * mapSize table of indices into _rooms, with border and corner pieces round the edge and random
 * combat, chest or enigma rooms inside. For each map it then places a floor, four far border
 * planes, the rooms, and a filler and door between neighbouring rooms. Maps sit side by side along
 * x, and the NavMeshSurface on this GameObject, if any, is rebuilt after each one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

namespace GameResources
{
    public class MapGenerator : MonoBehaviour
    {
        /// <summary>
        /// Rooms along each side of a grid; must be at least 1, since with 0 the corner assignments
        /// index -1 and throw.
        /// </summary>
        [SerializeField] public int mapSize = 5;
        /// <summary>
        /// World position of row 0, column 0 in the first map; yOffset is also the base height of
        /// rooms, fillers and doors.
        /// </summary>
        [SerializeField] public int xOffset = 20;
        [SerializeField] public int zOffset = 20;
        [SerializeField] public int yOffset;

        private float _width = 21;
        private float _length = 31;

        [SerializeField] public int nbrOfMaps = 1;
        /// <summary>
        /// Start adds a whole map's width to this, making it the x step between maps; with defaults
        /// 50 + 21 × 5 = 155, leaving a gap of 50.
        /// </summary>
        private float _spacing = 50;

        [SerializeField] public Material floorMaterial;
        [SerializeField] public Material borderMaterial;

        /// <summary>
        /// Prefab palette indexed by the edges table; Start's fixed add order makes 0-7 the four
        /// borders then four corners, and 8 onwards interior rooms.
        /// </summary>
        private List<GameObject> _rooms = new List<GameObject>();
        private NavMeshSurface _surface;
        [SerializeField] public GameObject combat1;
        [SerializeField] public GameObject combat2;
        [SerializeField] public GameObject combat3;
        [SerializeField] public GameObject chest1;
        [SerializeField] public GameObject chest2;
        [SerializeField] public GameObject enigma1;
        [SerializeField] public GameObject enigma2;

        [SerializeField] public GameObject borderN;
        [SerializeField] public GameObject borderS;
        [SerializeField] public GameObject borderE;
        [SerializeField] public GameObject borderW;
        [SerializeField] public GameObject cornerNe;
        [SerializeField] public GameObject cornerNw;
        [SerializeField] public GameObject cornerSe;
        [SerializeField] public GameObject cornerSw;
        [SerializeField] public GameObject fillerEw;
        [SerializeField] public GameObject fillerNs;

        [SerializeField] public GameObject door;
        [SerializeField] public GameObject doorLocked;

        private void Start()
        {
            _surface = gameObject.GetComponent<NavMeshSurface>();

            _rooms.Add(borderN);
            _rooms.Add(borderS);
            _rooms.Add(borderE);
            _rooms.Add(borderW);
            _rooms.Add(cornerNe);
            _rooms.Add(cornerNw);
            _rooms.Add(cornerSe);
            _rooms.Add(cornerSw);
            _rooms.Add(combat1);
            _rooms.Add(combat2);
            _rooms.Add(combat3);
            _rooms.Add(chest1);
            _rooms.Add(chest2);
            _rooms.Add(enigma1);
            _rooms.Add(enigma2);

            var nbrOfRooms = _rooms.Count;
            var edges = new int[mapSize, mapSize];
            
            for (var i = 0; i < mapSize; i++)
            {
                for (var j = 0; j < mapSize; j++)
                {
                    // Random.Range on ints excludes the maximum, so each cell gets an interior
                    // index from 8 to 14 with equal odds.
                    edges[i, j] = Random.Range(8, nbrOfRooms);
                }
            }

            // Row i grows with z and column j with x, so row extremity is the north edge, row 0
            // south, column extremity east and column 0 west.
            var extremity = mapSize - 1;

            for (var i = 0; i < mapSize; i++)
            {
                edges[extremity, i] = 0;
                edges[0, i] = 1;
            }

            // This pass overwrites the corner cells left by the row pass, and the four lines below
            // overwrite them again with corner pieces, so this order matters.
            for (var i = 0; i < mapSize; i++)
            {
                edges[i, extremity] = 2;
                edges[i, 0] = 3;
            }

            edges[extremity, extremity] = 4;
            edges[extremity, 0] = 5;
            edges[0, extremity] = 6;
            edges[0, 0] = 7;
            
            _spacing += _width * mapSize;
            
            //Create every map
            for (var m = 0; m < nbrOfMaps; m++)
            {
                // Midpoint of the first and last room centres of map m; with defaults for m = 0, x
                // = 20 + (105 − 21)/2 = 62 and z = 20 + (155 − 31)/2 = 82.
                var center = new Vector3(m*_spacing + xOffset + (mapSize * _width - _width) / 2, yOffset + 2.5f, zOffset + (mapSize * _length - _length) / 2);

                //Add floor to the map
                var floor = GameObject.CreatePrimitive(PrimitiveType.Cube);
                floor.transform.localScale = new Vector3(_width*mapSize/10, 1, _length*mapSize/10);
                floor.transform.position = center + Vector3.down * 2.45f;
                floor.GetComponent<MeshRenderer>().material = floorMaterial;
                
                //Add far borders to the map
                var farBorder = 20f;
                for (var i = 0; i < 4; i++)
                {
                    var border = GameObject.CreatePrimitive(PrimitiveType.Plane);

                    if (i == 0)
                    {
                        border.gameObject.name = "Far Border N";
                        // Each far border is pushed out from the centre by half the map extent
                        // plus half its own depth, less a small fixed amount; with defaults north
                        // is (155 + 20)/2 − 0.52 = 86.98 ahead.
                        border.transform.position = center + Vector3.forward * (((mapSize * _length) + farBorder) / 2-0.52f);
                        border.transform.localScale = new Vector3(mapSize * _width, 5, farBorder);
                    }
                    else if (i == 1)
                    {
                        border.gameObject.name = "Far Border S";
                        border.transform.position = center + Vector3.back * (((mapSize * _length) + farBorder) / 2-0.595f);
                        border.transform.localScale = new Vector3(mapSize * _width, 5, farBorder);
                    }else if (i == 2)
                    {
                        border.gameObject.name = "Far Border E";
                        border.transform.position = center + Vector3.right * (((mapSize * _width) + farBorder) / 2-0.59f);
                        border.transform.localScale = new Vector3(farBorder, 5, (mapSize * _length) + farBorder*2);
                    }
                    else if (i == 3)
                    {
                        border.gameObject.name = "Far Border W";
                        border.transform.position = center + Vector3.left * (((mapSize * _width) + farBorder) / 2-0.32f);
                        border.transform.localScale = new Vector3(farBorder, 5, (mapSize * _length) + farBorder*2);
                    }

                    border.GetComponent<MeshRenderer>().material = borderMaterial;
                }
                
                // Each cell gets its room, then a filler and door toward the next row at z + 15.5
                // and toward the next column at x + 10.375; the last row and column get none,
                // giving mapSize × (mapSize − 1) doors per direction, 40 in all with defaults. A
                // door is locked when Random.Range(0, 4) returns 0, one time in four.
                for (var i = 0; i < mapSize; i++)
                {
                    for (var j = 0; j < mapSize; j++)
                    {
                        //create Rooms
                        Instantiate(_rooms[edges[i, j]], new Vector3(xOffset + j*_width + m*_spacing,yOffset, zOffset + i*_length), Quaternion.identity);
                        
                        //create doors horizontally
                        if (i < mapSize - 1)
                        {
                            //filler between rooms if needed
                            Instantiate(fillerEw, new Vector3(xOffset + j*_width + m*_spacing,yOffset - 0.1f,  zOffset + i*_length + _length / 2+0.06f),Quaternion.identity);
                            
                            //create doors
                            if(Random.Range(0, 4) == 0)
                                Instantiate(doorLocked, new Vector3(xOffset + j*_width + m*_spacing + 1.6f, yOffset + 1.5f,zOffset + i*_length + _length / 2),Quaternion.Euler(-90,0,0));
                            else
                                Instantiate(door, new Vector3(xOffset + j*_width + m*_spacing + 1.6f, yOffset + 1.5f,zOffset + i*_length + _length / 2),Quaternion.Euler(-90,0,0));
                        }
                        
                        //create doors vertically
                        if (j < mapSize - 1)
                        {
                            //filler between rooms if needed
                            Instantiate(fillerNs, new Vector3(xOffset + j*_width + m*_spacing + _width / 2-0.125f,yOffset - 0.1f,  zOffset + i*_length),Quaternion.identity);
                            
                            //create doors
                            if(Random.Range(0, 4) == 0)
                                Instantiate(doorLocked, new Vector3(xOffset + j*_width + m*_spacing + _width / 2-0.125f, yOffset + 1.5f,zOffset + i*_length-1.6f),Quaternion.Euler(-90,0,90));
                            else
                                Instantiate(door, new Vector3(xOffset + j*_width + m*_spacing + _width / 2-0.125f, yOffset + 1.5f,zOffset + i*_length-1.6f),Quaternion.Euler(-90,0,90));
                        }
                    }
                }

                // This sits inside the map loop, so the surface is rebuilt once per map; without a
                // NavMeshSurface on this GameObject nothing is built.
                if (_surface != null)
                {
                    _surface.BuildNavMesh();
                }
            }
        }

        /// <summary>
        /// Coroutine that waits for the end of the frame, clears isStatic on every active object
        /// tagged Untagged, then rebuilds the surface if present.
        /// </summary>
        private IEnumerator BuildNavMesh()
        {
            yield return new WaitForEndOfFrame();
            var objects = GameObject.FindGameObjectsWithTag("Untagged");
            foreach (var obj in objects)
            {
                obj.isStatic = false;
            }
            
            if (_surface != null)
            {
                _surface.BuildNavMesh();
            }
        }
    }
}
