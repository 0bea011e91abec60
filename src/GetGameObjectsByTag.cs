/*
 * A shared registry of players, enemies, weapons and shields that other components find on the
 * GameController. Weapons and shields are also kept in the items list: adding or removing one
 * updates both lists, so items stays their union.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetGameObjectsByTag : MonoBehaviour
{
  // For handling Shared Data
  private List<GameObject> _players;
  private List<GameObject> _enemies;
  private List<GameObject> _weapons;
  private List<GameObject> _shields;
  private List<GameObject> _items;
  
  /// <summary>
  /// The lists exist only after Start has run; before that, each getter returns null.
  /// </summary>
  private void Start() 
  {
    // Shared Data
    _players = new List<GameObject>();
    _enemies = new List<GameObject>();
    _weapons = new List<GameObject>();
    _shields = new List<GameObject>();
    _items = new List<GameObject>();
  }

  // Getter
  public List<GameObject> GetPlayers()
  {
    // Getters hand out the live list, so callers see later additions and removals and can change
    // it directly.
    return _players;
  }
  
  public List<GameObject> GetEnemies()
  {
    return _enemies;
  }

  public List<GameObject> GetWeapons()
  {
    return _weapons;
  }
  
  public List<GameObject> GetShields()
  {
    return _shields;
  }
  
  public List<GameObject> GetItems()
  {
    return _items;
  }

  // Setter:
  
  public void AddPlayers(GameObject player)
  {
    _players.Add(player);
  }

  public void AddEnemy(GameObject enemy)
  {
    _enemies.Add(enemy);
  }

  public void AddWeapon(GameObject weapon)
  {
    _weapons.Add(weapon);
    _items.Add(weapon);
  }

  public void AddShield(GameObject shield)
  {
    _shields.Add(shield);
    _items.Add(shield);
  }

  // Delete
  public void RemovePlayer(GameObject player)
  {
    // Remove drops only the first matching entry, and Add does not check for duplicates.
    _players.Remove(player);
  }

  public void RemoveEnemy(GameObject enemy)
  {
    _enemies.Remove(enemy);
  }

  public void RemoveWeapon(GameObject weapon)
  {
    _weapons.Remove(weapon);
    _items.Remove(weapon);
  }

  public void RemoveShield(GameObject shield)
  {
    _shields.Remove(shield);
    _items.Remove(shield);
  }
}
