/*
 * Floats a label over the item the player could pick up and compares it with what is equipped.
 * Each frame it reads closest, equippedWeapon and equippedShield from the player's PlayerEquipment
 * and shows or hides child 0. It writes the stat difference in green, yellow or red, then moves
 * child 0 over the item and aligns with the player camera. It must sit directly under the player
 * object.
 */
using UnityEngine;
using UnityEngine.UI;

public class ItemsStats : MonoBehaviour
{
    public Text text;
    [SerializeField] private GameObject player;
    private PlayerEquipment playerEquipment;
    private Camera playerCamera;
    private GameObject closest;
    private GameObject playerWeapon;
    private GameObject playerShield;

    void Start()
    {
        // Replaces the serialized player with the direct parent.
        player = gameObject.transform.parent.gameObject;
        playerEquipment = player.GetComponentInChildren<PlayerEquipment>();
        playerCamera = player.GetComponentInChildren<PlayerMotor>().playerCamera;
        
        // A one-off half turn of the label child about Y, combined with the camera alignment in
        // DisplayOver.
        transform.GetChild(0).Rotate(0, 180,0);

        closest = null;
        playerWeapon = null;
        playerShield = null;
    }
    
    void Update()
    {
        closest = playerEquipment.closest;
        playerWeapon = playerEquipment.equippedWeapon;
        playerShield = playerEquipment.equippedShield;

        if (closest != null)
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(true);
            // Any tag other than "Weapon" takes the shield path, which reads a Shield component.
            if (closest.CompareTag("Weapon"))
            {
                DisplayWeaponStats();
            }
            else
            {
                DisplayShieldStats();
            }
        }
        else
        {
            gameObject.transform.GetChild(0).gameObject.SetActive(false);
        }
    }

    private void DisplayWeaponStats()
    {
        if (playerWeapon != null)
        {

            // Example: equipped power 5 against 8 gives a green "+3", against 3 a red "-2", and an
            // equal value a yellow "+0".
            if (playerWeapon.GetComponent<Weapon>().power < closest.GetComponent<Weapon>().power)
            {
                text.color = Color.green;
                text.text = "+" + (closest.GetComponent<Weapon>().power - playerWeapon.GetComponent<Weapon>().power);
            }
            else if (playerWeapon.GetComponent<Weapon>().power == closest.GetComponent<Weapon>().power)
            {
                text.color = Color.yellow;
                text.text = "+0";
            }
            else
            {
                text.color = Color.red;
                text.text = "-" + (playerWeapon.GetComponent<Weapon>().power - closest.GetComponent<Weapon>().power);
            }

        }
        else
        {
            // With no weapon equipped, the item's full power is shown as a gain, e.g. "+8".
            text.color = Color.green;
            text.text = "+" + closest.GetComponent<Weapon>().power;
        }

        DisplayOver();
    }
    
    private void DisplayShieldStats()
    {
        if (playerShield != null)
        {

            // Same comparison on armor: 4 against 6 shows "+2" and 6 against 4 shows "-2".
            if (playerShield.GetComponent<Shield>().armor < closest.GetComponent<Shield>().armor)
            {
                text.color = Color.green;
                text.text = "+" + (closest.GetComponent<Shield>().armor - playerShield.GetComponent<Shield>().armor);
            }
            else if (playerShield.GetComponent<Shield>().armor == closest.GetComponent<Shield>().armor)
            {
                text.color = Color.yellow;
                text.text = "+0";
            }
            else
            {
                text.color = Color.red;
                text.text = "-" + (playerShield.GetComponent<Shield>().armor - closest.GetComponent<Shield>().armor);
            }

        }
        else
        {
            text.color = Color.green;
            text.text = "+" + closest.GetComponent<Shield>().armor;
        }

        DisplayOver();
    }
    
    private void DisplayOver()
    {        
        // One unit above the item's pivot.
        transform.GetChild(0).transform.position = closest.transform.position + Vector3.up * 1;

        // Depends only on the camera's rotation, not its position, so every label ends up turned
        // the same way as the view.
        transform.LookAt(transform.position + playerCamera.transform.rotation * Vector3.back,
            playerCamera.transform.rotation * Vector3.up);
    }
}
