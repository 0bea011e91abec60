/*
 * Static lookup tables of weapon and shield prefabs, filled from inspector fields when Start runs.
 * Each entry pairs a prefab with two numbers: index 0 is the base power or armor, and index 1 is a
 * loot weight. FindPower and FindArmor match an object by name and add a random spread, the loot
 * methods pick a prefab by weight, and the ByName methods return the stored prefab. Because the
 * tables are static, every caller shares them, and they stay empty until Start has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

public class GameDictionary : MonoBehaviour
{
    /// <summary>
    /// The weapon weights add up to 100, as do the shield weights, so each weight reads roughly as
    /// a percentage chance.
    /// </summary>
    public static List<(GameObject, int[])> WeaponList = new List<(GameObject, int[])>();
    public static List<(GameObject, int[])> ShieldList = new List<(GameObject, int[])>();
    
    [SerializeField] public GameObject dagger;
    [SerializeField] public GameObject goldenDagger;
    [SerializeField] public GameObject axe;
    [SerializeField] public GameObject battleAxe;
    [SerializeField] public GameObject labrys;
    [SerializeField] public GameObject saber;
    [SerializeField] public GameObject sword;
    [SerializeField] public GameObject heavySword;
    [SerializeField] public GameObject goldenSword;
    [SerializeField] public GameObject claymore;
    [SerializeField] public GameObject warHammer;
    [SerializeField] public GameObject heavyWarHammer;
    [SerializeField] public GameObject spear;
    [SerializeField] public GameObject scythe;
    [SerializeField] public GameObject roundShield;
    [SerializeField] public GameObject reinforcedRoundShield;
    [SerializeField] public GameObject heaterShield;
    [SerializeField] public GameObject reinforcedHeaterShield;
    [SerializeField] public GameObject goldenShield;
    [SerializeField] public GameObject totem;
    /// <summary>
    /// A static copy of the totem prefab, so code without a GameDictionary reference can reach it.
    /// </summary>
    public static GameObject Totem;

    private void Start()
    {
        // Poids Weapon
        WeaponList.Add((dagger, new []{10, 10}));
        WeaponList.Add((goldenDagger, new [] {15, 10}));
        WeaponList.Add((saber, new [] {25, 9 }));
        WeaponList.Add((sword, new []{35, 15 }));
        WeaponList.Add((heavySword, new []{55, 9 }));
        WeaponList.Add((goldenSword, new []{85, 5 }));
        WeaponList.Add((claymore, new []{90, 1}));
        
        WeaponList.Add((axe, new []{35, 9 }));
        WeaponList.Add((battleAxe, new []{45, 8}));
        WeaponList.Add((labrys, new []{65, 6 }));
        
        WeaponList.Add((warHammer, new []{75, 5 }));
        WeaponList.Add((heavyWarHammer, new []{85, 4}));
        
        WeaponList.Add((spear, new [] {65, 6 }));
        WeaponList.Add((scythe, new []{85, 3}));

        // Poids Shield
        ShieldList.Add((roundShield , new []{15, 40}));
        ShieldList.Add((reinforcedRoundShield, new []{25, 20 }));
        ShieldList.Add((heaterShield , new []{50, 20 }));
        ShieldList.Add((reinforcedHeaterShield , new []{75, 15 }));
        ShieldList.Add((goldenShield , new []{95, 5 }));

        Totem = totem;
    }

    public static int FindPower(GameObject weapon)
    {
        string searchedName = weapon.name;
        int pos = 0;
        int count = WeaponList.Count;
        // A linear search by name that stops at the first match, or with pos equal to count when
        // nothing matches; an empty table also lands on the warning and returns 0.
        while (pos < count && searchedName != WeaponList[pos].Item1.name)
        {
            pos++;
        }

        int power = 0;
        if (pos == count)
        {
            Debug.LogWarning("FindPower : Did not founded " + weapon.name);
        }
        else
        {
            power = WeaponList[pos].Item2[0];
            // Range(0, 11) gives 0 to 10, so the spread is -5 to +5. For example, a sword with
            // base 35 gets 30 to 40.
            power += Random.Range(0, 11) - 5;
        }

        return power;
    }

    /// <summary>
    /// The same lookup as FindPower over the shield table. A golden shield with base 95 yields 90
    /// to 100, and an unknown name yields 0.
    /// </summary>
    public static int FindArmor(GameObject shield)
    {
        string searchedName = shield.name;
        int pos = 0;
        int count = ShieldList.Count;
        while (pos < count && searchedName != ShieldList[pos].Item1.name)
        {
            pos++;
        }

        int armor = 0;

        if (pos == count)
        {
            Debug.LogWarning("FindArmor : Did not founded " + shield.name);
        }
        else
        {
            armor = ShieldList[pos].Item2[0];
            armor += Random.Range(0, 11) - 5;
        }

        return armor;
    }
    
    public static GameObject FindWeaponLoot(int minChance, int maxChance)
    {
        // The integer Range maximum is exclusive, so FindWeaponLoot(0, 99) rolls 0 to 98.
        int num = Random.Range(minChance, maxChance);
        int pos = 0;
        int count = WeaponList.Count;
        // Weights are subtracted until the roll goes negative, which leaves pos one past the
        // chosen entry. Example: a roll of 15 minus the dagger's 10 is 5, and minus the golden
        // dagger's 10 is -5, so pos stops at 2 and index 1, the golden dagger, is returned. Rolls
        // 0 to 9 give the dagger.
        while (pos < count && num >= 0)
        {
            num -= WeaponList[pos].Item2[1];
            pos++;
        }

        // pos reaches count either when the last weight drove the roll negative or when the roll
        // outlasted every weight. Both cases return the last entry.
        if (pos == count)
        {
            return WeaponList[count-1].Item1;
        }
        
        // Max keeps index 0 when the roll starts below zero and the loop never runs.
        return WeaponList[Mathf.Max(pos - 1, 0)].Item1;
    }
    
    public static GameObject FindShieldLoot(int minChance, int maxChance)
    {
        // The same weighted draw over the shield table. With weights 40, 20, 20, 15 and 5, rolls 0
        // to 39 give the round shield and rolls 95 to 98 the golden shield.
        int num = Random.Range(minChance, maxChance);
        int pos = 0;
        int count = ShieldList.Count;
        while (pos < count && num >= 0)
        {
            num -= ShieldList[pos].Item2[1];
            pos++;
        }

        if (pos == count)
        {
            return ShieldList[count-1].Item1;
        }
        
        return ShieldList[Mathf.Max(pos - 1, 0)].Item1;
    }

    public static GameObject FindWeaponByName(string name)
    {
        // A null name returns null without a warning, while an unmatched name logs one.
        if(name == null) 
        {
            return null;
        }

        int count = WeaponList.Count;
        
        for (int i = 0; i < count; i++)
        {
            // The first prefab whose name equals the given one wins, and the stored prefab
            // reference is returned.
            if(WeaponList[i].Item1.name == name)
            {
                return WeaponList[i].Item1;
            }
        }
        
        Debug.LogWarning("Find Weapon by name : " + name + " not found...");
        return null;
    }

    public static GameObject FindShieldByName(string name)
    {
        if(name == null) 
        {
            return null;
        }
        
        int count = ShieldList.Count;

        for (int i = 0; i < count; i++)
        {
            if(ShieldList[i].Item1.name == name)
            {
                return ShieldList[i].Item1;
            }
        }
        
        Debug.LogWarning("Find Shield by name : " + name + " not found...");
        return null;
    }
}
