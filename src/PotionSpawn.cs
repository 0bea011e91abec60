/*
 * Turns a placeholder holding three potion children into one random potion. It picks red, blue or
 * green with equal odds, destroys the other two, passes the chosen one to SetChild.UnsetChild, and
 * then destroys the placeholder itself.
 */
using Utils;
using UnityEngine;
using Random = System.Random;

public class PotionSpawn : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Loot Table
        GameObject red = transform.Find("PotionRed").gameObject;
        GameObject blue = transform.Find("PotionBlue").gameObject;
        GameObject green = transform.Find("PotionGreen").gameObject;

        // All three are deactivated first, and only the chosen one is switched back on.
        red.SetActive(false);
        blue.SetActive(false);
        green.SetActive(false);

        // Range(0, 3) gives 0, 1 or 2, one value per potion.
        int num = UnityEngine.Random.Range(0,3);
        
        if(num == 0)
        {
            red.SetActive(true);
            Destroy(blue);
            Destroy(green);
            SetChild.UnsetChild(red);
        }
        else if(num == 1)
        {
            Destroy(red);
            blue.SetActive(true);
            Destroy(green);
            SetChild.UnsetChild(blue);
        }
        else
        {
            Destroy(red);
            Destroy(blue);
            green.SetActive(true);
            SetChild.UnsetChild(green);
        }
        
        // Destroy FakeLoot
        Destroy(this.gameObject);
    }
}
