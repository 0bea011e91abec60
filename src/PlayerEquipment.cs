/*
 * Manages what a character carries. Each frame it puts the nearest unlooted item within reach into
 * closest. The loot and drop keys call Equip and Unequip, which parent weapons to the right hand
 * and shields to the left, mark items looted and pass their stat to PlayerStatistics. Totems and
 * keys go to the hips bone through PutOnBelt. Equipment persists across scenes in KeepEquipment's
 * static arrays indexed by CharacterSelection.selectedCharacter: SaveEquipment writes them and
 * Start restores them through LoadEquipment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

public class PlayerEquipment : MonoBehaviour
{
    /// <summary>
    /// Rebuilt every frame in Update and null when nothing qualifies. FormerlySerializedAs keeps
    /// values saved under the old field name.
    /// </summary>
    [FormerlySerializedAs("_closest")] public GameObject closest;
    /// <summary>
    /// Holds the current item's stat rather than a running sum, and goes back to 0 on unequip.
    /// </summary>
    public int bonusPower;
    public int bonusArmor;
    /// <summary>
    /// Kept in step with equippedWeapon and equippedShield; Unequip acts only when the matching
    /// flag is true.
    /// </summary>
    internal bool EquippedWeaponStatus;
    internal bool EquippedShieldStatus;

    internal bool EquippedTotemStatus;

    /// <summary>
    /// Pickup radius in world units; an item counts only when it is strictly nearer than this.
    /// </summary>
    [SerializeField] private float _distance = 2f;
    /// <summary>
    /// Running minimum for the nearest-item search, reset to _distance each frame.
    /// </summary>
    private float _closestDistance;

    public GameObject equippedWeapon;
    public GameObject equippedShield;
    public GameObject equippedTotem;
    /// <summary>
    /// PutOnBelt caps this list at three entries.
    /// </summary>
    public List<GameObject> equippedKeys;

    /// <summary>
    /// Key names passed to Input.GetKeyDown.
    /// </summary>
    public string inputLoot;
    public string inputDropWeapon;
    public string inputDropShield;

    private GameObject _rightHand;
    private GameObject _leftHand;
    private GameObject _belt;

    private PlayerStatistics _statistics;

    private GetGameObjectsByTag _getGameObjectsByTag;
    public AudioSource audiosource;

    void Start()
    {
        bonusPower = 0;
        bonusArmor = 0;
        
        _closestDistance = _distance;
        _statistics = gameObject.GetComponent<PlayerStatistics>();

        // Requires an object tagged "GameController" at start; SearchGameController then repeats
        // the lookup until the component is found.
        _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
        StartCoroutine(SearchGameController());

        // These paths assume a rig with exactly these bone names; Transform.Find returns null on
        // any mismatch, and the .gameObject access would then throw.
        var armaturePath = "Armature/mixamorig:Hips/mixamorig:Spine/mixamorig:Spine1/mixamorig:Spine2/";
        var leftHandPath = "mixamorig:LeftShoulder/mixamorig:LeftArm/mixamorig:LeftForeArm/";
        var rightHandPath = "mixamorig:RightShoulder/mixamorig:RightArm/mixamorig:RightForeArm/";
        _rightHand = gameObject.transform.Find(armaturePath + rightHandPath + "mixamorig:RightHand").gameObject;
        _leftHand = gameObject.transform.Find(armaturePath + leftHandPath + "mixamorig:LeftHand").gameObject;
        _belt = gameObject.transform.Find("Armature/mixamorig:Hips").gameObject;
        
        // Runs after the bones are found because restored items are later placed on the hands and
        // belt.
        LoadEquipment();
    }

    void Update()
    {
        // Reset before the scan so the result reflects only this frame.
        _closestDistance = _distance;
        closest = null;
        foreach (var obj in _getGameObjectsByTag.GetItems())
        {
            float distance = Vector3.Distance(gameObject.transform.position, obj.transform.position);
            bool looted = false;
            // Only weapons and shields report a looted flag; items with other tags count as not
            // looted.
            switch (obj.tag)
            {
                case "Weapon":
                    looted = obj.GetComponent<Weapon>().looted;
                    break;
                case "Shield":
                    looted = obj.GetComponent<Shield>().looted;
                    break;
            }

            // Strict < against the radius and <= against the best so far, so on a tie the later
            // item in the list wins. Example: items at 1.5 and 0.8 give 0.8, and one at exactly
            // 2.0 never qualifies.
            if (distance < _distance && (distance <= _closestDistance && (!looted)))
            {
                closest = obj;
                _closestDistance = distance;
            }
        }

        if (Input.GetKeyDown(inputLoot) && closest != null)
        {
            // The old item of the same kind comes off first, so its bonus is replaced and it
            // becomes lootable again.
            if (closest.CompareTag("Weapon") && EquippedWeaponStatus)
            {
                Unequip(equippedWeapon);
            } else if (closest.CompareTag("Shield") && EquippedShieldStatus)
            {
                Unequip(equippedShield);
            }
            
            // A closest item with any other tag reaches Equip, which has no case for it and does
            // nothing.
            Equip(closest);
        }

        if (Input.GetKeyDown(inputDropWeapon))
        {
            // With no weapon equipped, the weapon drop key drops the shield instead.
            if (EquippedWeaponStatus)
            {
                Unequip(equippedWeapon);
            }
            else if (EquippedShieldStatus)
            {
                Unequip(equippedShield);
            }
        }

        if (Input.GetKeyDown(inputDropShield))
        {
            if (EquippedShieldStatus)
            {
                Unequip(equippedShield);
            }
        }
    }

    internal void Equip(GameObject obj)
    {
        switch (obj.tag)
        {
            case "Weapon":
            {
                EquippedWeaponStatus = true;
                equippedWeapon = obj;
                Weapon weapon = obj.GetComponent<Weapon>();
                // Marking it looted keeps the scan in Update from offering it as closest again.
                weapon.ChangeLooted(true);
                weapon.SetOwner(gameObject);
                
                // The bonus is the item's own value. Equip does not remove a previous weapon's
                // bonus, which is why the loot path unequips first.
                bonusPower = weapon.power;
                _statistics.ApplyBonusPower(bonusPower);
                
                Utils.SetChild.SetChildOf(obj, _rightHand);
                break;
            }
            case "Shield":
            {
                EquippedShieldStatus = true;
                equippedShield = obj;
                Shield shield = obj.GetComponent<Shield>();
                shield.ChangeLooted(true);
                shield.SetOwner(gameObject);
                
                // Same steps as for weapons, using armor and the left hand.
                bonusArmor = shield.armor;
                _statistics.ApplyBonusArmor(bonusArmor);
                
                Utils.SetChild.SetChildOf(obj, _leftHand);
                break;
            }
        }
    }

    internal void Unequip(GameObject obj)
    {
        switch (obj.tag)
        {
            // The when guards mean a call with no matching item equipped changes nothing.
            case "Weapon" when EquippedWeaponStatus:
            {
                // A zero bonus is sent to PlayerStatistics instead of subtracting the old value.
                bonusPower = 0;
                _statistics.ApplyBonusPower(bonusPower);
                    
                equippedWeapon = null;
                EquippedWeaponStatus = false;
                Weapon weapon = obj.GetComponent<Weapon>();
                // Clearing looted lets the Update scan offer the item again.
                weapon.ChangeLooted(false);
                weapon.ResetOwner();
                    
                Utils.SetChild.UnsetChild(obj);
                break;
            }
            case "Shield" when EquippedShieldStatus:
            {
                bonusArmor = 0;
                _statistics.ApplyBonusArmor(bonusArmor);
                    
                equippedShield = null;
                EquippedShieldStatus = false;
                Shield shield = obj.GetComponent<Shield>();
                shield.ChangeLooted(false);
                shield.ResetOwner();
                    
                Utils.SetChild.UnsetChild(obj);
                break;
            }
        }
    }

    /// <summary>
    /// Only one totem is kept, and a second is ignored. At most three keys are kept, each counted once
    /// and placed at a fixed slot chosen by the key count at pickup.
    /// </summary>
    public void PutOnBelt(GameObject item)
    {
        if (item.CompareTag("Totem"))
        {
            if (!EquippedTotemStatus)
            {
                equippedTotem = item;
                EquippedTotemStatus = true;
                // The totem is parented through SetChildOf, while keys below are parented and
                // placed by hand.
                Utils.SetChild.SetChildOf(item, _belt);
                audiosource.Play();
            }
        }
        else if (item.CompareTag("Key"))
        {
            int nbKeys = equippedKeys.Count;
            // Contains stops the same key object from being added twice.
            if (nbKeys < 3 && !equippedKeys.Contains(item))
            {
                equippedKeys.Add(item);
                audiosource.Play();
                item.transform.parent = _belt.transform;

                // The frozen body and trigger collider stop the key from falling or colliding
                // physically while it is attached.
                Rigidbody rb = item.GetComponent<Rigidbody>();
                rb.useGravity = false;
                rb.constraints = RigidbodyConstraints.FreezeAll;
                Collider collider = item.GetComponent<Collider>();
                collider.isTrigger = true;

                item.transform.position = _belt.transform.position;
                item.transform.rotation = _belt.transform.rotation;
                item.transform.rotation *= Quaternion.Euler(0, 0, 0);
                // The slot comes from the count before this add. The first key sits 0.15 left of
                // the hips and 0.22 forward, the second 0.25 left and 0.185 forward, and the third
                // 0.075 left and 0.225 forward, each with its own tilt.
                if (nbKeys == 0)
                {
                    item.transform.position += _belt.transform.right.normalized * -0.15f + _belt.transform.forward.normalized * 0.22f + _belt.transform.up.normalized * 0;
                    item.transform.rotation *= Quaternion.Euler(8, -20, 0);
                }
                else if (nbKeys == 1)
                {
                    item.transform.position += _belt.transform.right.normalized * -0.25f + _belt.transform.forward.normalized * 0.185f + _belt.transform.up.normalized * 0;
                    item.transform.rotation *= Quaternion.Euler(5, -45, 10);
                }
                else if (nbKeys == 2)
                {
                    item.transform.position += _belt.transform.right.normalized * -0.075f + _belt.transform.forward.normalized * 0.225f + _belt.transform.up.normalized * 0;
                    item.transform.rotation *= Quaternion.Euler(5, -20, -10);
                }
            }
        }
    }

    internal void DropBeltObjects()
    {
        // Only unparents; equippedKeys, equippedTotem and EquippedTotemStatus keep their values.
        foreach (var key in equippedKeys)
        {
            Utils.SetChild.UnsetChild(key);
        }

        if (EquippedTotemStatus)
        {
            Utils.SetChild.UnsetChild(equippedTotem);
        }
    }

    internal void SaveEquipment()
    {
        // Indexed by the static solo selection index shared with CharacterSelection.
        var character = CharacterSelection.selectedCharacter;
        // Weapon and shield entries are written only when equipped, so an empty slot leaves the
        // earlier saved name and value in place; the totem flag is always overwritten.
        if (EquippedWeaponStatus)
        {
            KeepEquipment.PlayerWeapon[character] = equippedWeapon.name;
            KeepEquipment.PlayerWeaponPower[character] = equippedWeapon.GetComponent<Weapon>().power;
        }
        if (EquippedShieldStatus)
        {
            KeepEquipment.PlayerShield[character] = equippedShield.name;
            KeepEquipment.PlayerShieldArmor[character] = equippedShield.GetComponent<Shield>().armor;
        }

        KeepEquipment.PlayerTotem[character] = EquippedTotemStatus;
        Debug.Log("Saved " + gameObject.name + " equipment at " + character);
    }

    private void LoadEquipment()
    {
        var character = CharacterSelection.selectedCharacter;
        Debug.Log("Loaded " + gameObject.name + " equipment at " + character);
        
        // When nothing matches the saved name this returns null and the slot is skipped.
        var weaponResource = GameDictionary.FindWeaponByName(KeepEquipment.PlayerWeapon[character]);
        if (weaponResource != null)
        {
            var weapon = Instantiate(weaponResource);
            // The saved stat is restored through the item's own coroutine, and equipping waits in
            // EquipAfterUpdate until the frame ends.
            StartCoroutine(weapon.GetComponent<Weapon>().SetPower(KeepEquipment.PlayerWeaponPower[character]));
            StartCoroutine(EquipAfterUpdate(weapon));
        }

        var shieldResource = GameDictionary.FindShieldByName(KeepEquipment.PlayerShield[character]);
        if (shieldResource != null)
        {
            var shield = Instantiate(shieldResource);
            StartCoroutine(shield.GetComponent<Shield>().SetArmor(KeepEquipment.PlayerShieldArmor[character]));
            StartCoroutine(EquipAfterUpdate(shield));
        }

        if (KeepEquipment.PlayerTotem[character])
        {
            // Only whether a totem was carried is kept, with no stat.
            var totem = Instantiate(GameDictionary.Totem);
            StartCoroutine(EquipAfterUpdate(totem));
        }
    }

    private IEnumerator EquipAfterUpdate(GameObject obj)
    {
        yield return new WaitForEndOfFrame();
        // Routing is by name, not tag: any name containing "Totem" goes to the belt, and
        // everything else goes through Equip.
        if (obj.name.Contains("Totem"))
        {
            PutOnBelt(obj);
        }
        else
        {
            Equip(obj);
        }
    }
    
    private IEnumerator SearchGameController()
    {
        // Cleared first so the loop runs at least once and replaces the reference set in Start,
        // then it polls at each frame end until the component is found.
        _getGameObjectsByTag = null;
        while (_getGameObjectsByTag == null)
        {
            _getGameObjectsByTag = GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>();
            yield return new WaitForEndOfFrame();
        }
    }
}
