/*
 * Runs an ordering puzzle over the slabs that are its children. Start shuffles them into a secret
 * order. Each Slab reports a press through Slabbed, which advances a count on a correct slab or
 * raises every slab and restarts on a wrong one. Once the run is complete, it spawns a chest,
 * gives the closest player a key and removes the puzzle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;
using Random = UnityEngine.Random;

public class SlabEnigma : MonoBehaviour
{
    private int _slabCount;
    private int _count;
    private List<GameObject> _slabs;
    private GetGameObjectsByTag _getGameObjectsByTag;
    public GameObject chest;
    public GameObject key;

    void Start()
    {
        _count = 0;
        _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
        _slabCount = transform.childCount;
        _slabs = new List<GameObject>();
        
        for(int i = 0; i < _slabCount; i++)
        {
            _slabs.Add(transform.GetChild(i).gameObject);
        }
        
        // Utils.Shuffle reorders the list in place; the required order is this list order.
        Utils.Utils.Shuffle(_slabs);
    }
    
    public void Slabbed(GameObject slab)
    {
        // The last slab is not compared, so once _slabCount-1 are correct any remaining press completes
        // the puzzle.
        if (_count < _slabCount-1)
        {
            // Example with slabs shuffled to B, D, A, C: pressing B, then D, then A brings _count
            // to 3, and the next press ends the puzzle.
            if (_slabs[_count] == slab)
            {
                _count++;
            }
            else
            {
                foreach (var s in _slabs)
                {
                    // Up only affects slabs that are down, so untouched slabs stay where they are.
                    s.GetComponent<Slab>().Up();
                }

                _count = 0;
            }
        }
        else
        {
            Vector3 pos = transform.position;
            // The chest appears 1 unit above the puzzle, turned 180 degrees about y.
            Instantiate(chest, pos + (Vector3.up * 1), Quaternion.identity * Quaternion.Euler(0, 180, 0));
            var closestPlayer = Utils.Utils.GetClosestPlayer(gameObject, _getGameObjectsByTag);
            closestPlayer.GetComponent<PlayerEquipment>().PutOnBelt(Instantiate(key, pos, Quaternion.identity));
            // Destroying the puzzle object also destroys its child slabs.
            Destroy(gameObject);
        }
    }
}
