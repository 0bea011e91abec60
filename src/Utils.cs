/*
 * Shared helpers for game objects: list and array utilities, a random shuffle, nearest-player
 * lookup through a GetGameObjectsByTag registry, and a coroutine that polls for the
 * GameController-tagged object. GetOwner walks up the hierarchy, checking each level's children,
 * to find the object that owns an item, either by tag or by an ICharacterStatistics component.
 * SetChild attaches an item to a parent, freezing its physics and placing it by tag, and detaches
 * it again. Declaration coroutines register an object with the GameController's registry, retrying
 * across frames while that object is missing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Utils
{
public class Utils : MonoBehaviour
{
    /// <summary>
    /// One generator shared by every shuffle, created once instead of per call.
    /// </summary>
    static System.Random rng = new System.Random();

    public static GameObject[] AppendGameObjectsArrays(GameObject[] array1, GameObject[] array2)
    {
        // Example: lengths 2 and 3 give a 5-slot array with array1 at 0–1 and array2 at 2–4; a
        // null argument throws.
        GameObject[] product = new GameObject[array1.Length + array2.Length];
        int i = 0;
        
        for(int ite = 0; ite < array1.Length; ++ite)
        {
            product[i] = array1[ite];
            ++i;
        }

        for(int ite = 0; ite < array2.Length; ++ite)
        {
            product[i] = array2[ite];
            ++i;
        }

        return product;
    }

    public static bool NotInList(List<GameObject> list, GameObject obj)
    {
        int i, count = list.Count;
        // Stops at the first match, so i reaches count only when obj is absent; an empty list
        // gives true.
        for(i=0; i<count && list[i] != obj; i++)
        {

        }
    
        return i == count;
    }

    /// <summary>
    /// Keeps the first occurrence of each object in the original order, e.g. [a, b, a, c] gives [a,
    /// b, c]; each item is checked against everything kept so far, so cost grows with the square of
    /// the length.
    /// </summary>
    public static List<GameObject> FilterGameObjectsList(List<GameObject> unfilteredList)
    {
        List<GameObject> filteredList = new List<GameObject>();

        foreach(GameObject item in unfilteredList)
        {
            int count = filteredList.Count;
            int i;
            for(i=0; i<count && item != filteredList[i]; ++i)
            {

            }
            if(i == count)
            {
            filteredList.Add(item);
            }
        }

        return filteredList;
    }

    /// <summary>
    /// Fisher–Yates shuffle in place: walking n down from Count - 1 to 1, it swaps slot n with a
    /// random slot k in 0..n. Lists of zero or one element are left as they are.
    /// </summary>
    public static void Shuffle<T>(List<T> list){
        int n = list.Count;

        while(n>1)
        {   
            n--;
            int k = rng.Next(n+1);
            
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    public static void FilterName(GameObject obj)
    {
        // Removes every "(Clone)" in the name, the suffix Instantiate adds to copies.
        obj.name = obj.name.Replace("(Clone)", "");
    } 

    /// <summary>
    /// Returns null when the registry lists no players; on equal distances the first one found
    /// wins, because the test is strict.
    /// </summary>
    public static GameObject GetClosestPlayer(GameObject myGo, GetGameObjectsByTag gameObjectsByTag)
    {
        GameObject closestPlayer = null;
        float distanceToGo = Mathf.Infinity;

        foreach (GameObject player in gameObjectsByTag.GetPlayers())
        {
            float distance = Vector3.Distance(myGo.transform.position, player.transform.position);
            if (distance < distanceToGo)
            {
                closestPlayer = player;
                distanceToGo = distance;
            }
        }

        return closestPlayer;
    }

    /// <summary>
    /// Polls once per frame until a GameController-tagged object exists, then ends; the found
    /// object is kept only in a local. As an instance method it must be started with StartCoroutine
    /// on a Utils component.
    /// </summary>
    public IEnumerator SearchGameController(){
        GameObject gameController = null;

        while(gameController == null)
        {
            gameController = GameObject.FindWithTag("GameController");
            yield return new WaitForEndOfFrame();
        }
    }

}

    public class GetOwner
    {
        /// <summary>
        /// Returns the first tagged object found by checking the item and its siblings, then the
        /// parent and its siblings, and so on up; if every level is untagged it returns the
        /// untagged root.
        /// </summary>
        public static GameObject GetOwnerWithTag(GameObject item)
        {
            GameObject product = item;

            while(product.CompareTag("Untagged"))
            {
                if(product.transform.parent == null)
                {
                    return product;
                }

                // The increment moves product to the next sibling before the tag test, so after
                // the loop product is either a tagged sibling or the last child, which the test
                // below rechecks.
                for(int i=0; i<product.transform.parent.childCount && product.CompareTag("Untagged"); product = product.transform.parent.GetChild(i).gameObject, ++i)
                {
                    
                }

                if (product.CompareTag("Untagged"))
                {
                    product = product.transform.parent.gameObject;
                }
            }

            return product;
        }
    
        /// <summary>
        /// Climbs parent by parent, without testing the item itself, until an object carries
        /// ICharacterStatistics. If no ancestor does, the walk reaches the root, parent becomes
        /// null and the next step throws NullReferenceException.
        /// </summary>
        public static GameObject GetDirectOwner(GameObject item)
        {
            GameObject product = item;

            ICharacterStatistics characterStatistics = null;

            while(characterStatistics == null)
            {
                product = product.transform.parent.gameObject;
                characterStatistics = product.GetComponent<ICharacterStatistics>();
            }

            return product;
        }

        /// <summary>
        /// Searches the item's siblings, then the parent's, and so on up, for the first object with
        /// ICharacterStatistics, returning it and storing the component in statistics. At the root
        /// it stores the root's component, possibly null, and returns the root. A non-null
        /// statistics passed in returns the item at once.
        /// </summary>
        public static GameObject GetIndirectOwner(GameObject item, ref ICharacterStatistics statistics)
        {
            GameObject product = item;

            while(statistics == null)
            {
                if(product.transform.parent == null)
                {
                    statistics = product.GetComponent<ICharacterStatistics>();
                    return product;
                }

                // The body reads child i and the increment then moves product onto that same
                // child, so when a match stops the loop, product is the object that matched.
                for (int i = 0; i < product.transform.parent.childCount && statistics == null; product = product.transform.parent.GetChild(i).gameObject, ++i)
                {
                    statistics = product.transform.parent.GetChild(i).GetComponent<ICharacterStatistics>();
                }

                if (statistics == null)
                {
                    product = product.transform.parent.gameObject;
                }
            }

            return product;
        }

        /// <summary>
        /// Same search as the overload above, but at the root it returns the root without reading
        /// its component.
        /// </summary>
        public static GameObject GetIndirectOwner(GameObject item)
        {
            ICharacterStatistics statistics = null;
            GameObject product = item;

            while(statistics == null)
            {
                if(product.transform.parent == null)
                {
                    return product;
                }

                for(int i=0; i<product.transform.parent.childCount && statistics == null; statistics = product.transform.parent.GetChild(i).GetComponent<ICharacterStatistics>(), product = product.transform.parent.GetChild(i).gameObject, ++i)
                {

                }

                if(statistics == null)
                {
                    product = product.transform.parent.gameObject;
                }
            }

            return product;
        }

    }
    
    public class SetChild : MonoBehaviour
    {
        /// <summary>
        /// Makes obj a child of parent, then sets its world pose by tag. Any tagged obj must have
        /// both a Rigidbody and a Collider, or GetComponent returns null and the next access
        /// throws.
        /// </summary>
        public static void SetChildOf(GameObject obj, GameObject parent)
        {
            obj.transform.parent = parent.transform;

            if(!obj.CompareTag("Untagged"))
            {
                Rigidbody rb = obj.GetComponent<Rigidbody>();
                rb.useGravity = false;
                rb.constraints = RigidbodyConstraints.FreezeAll;
                
                obj.GetComponent<Collider>().isTrigger = true;
            }

            if(obj.CompareTag("Weapon"))
            {
                obj.transform.position = parent.transform.position + parent.transform.forward.normalized * 0.1f;
                // Rotation is set in world space, not from the parent: identity, then 90 degrees
                // about z, whatever way the parent faces.
                obj.transform.rotation = Quaternion.identity;
                obj.transform.rotation *= Quaternion.Euler(0, 0, 90);
            }

            else if(obj.CompareTag("Shield"))
            {
                // Shield sits 0.1 units to the parent's left, with a fixed world rotation like the
                // weapon's.
                obj.transform.position = parent.transform.position + parent.transform.right.normalized * (-0.1f);
                obj.transform.rotation = Quaternion.identity;
                obj.transform.rotation *= Quaternion.Euler(140, 105, 0);
            }

            else if(obj.CompareTag("Totem"))
            {
                // Offsets along the parent's axes: 0.2 right, 0.3 forward, 0.2 up. Unlike weapon
                // and shield, the totem's rotation follows the parent, then turns 90 degrees about
                // its own x.
                obj.transform.position = parent.transform.position + parent.transform.right.normalized * 0.2f + parent.transform.forward.normalized * 0.3f + parent.transform.up.normalized * 0.2f;
                obj.transform.rotation = parent.transform.rotation;
                obj.transform.rotation *= Quaternion.Euler(90.0f, 0.0f, 0.0f);

            }

            else
            {
                // Other tags, and untagged objects, take the parent's exact position and rotation.
                obj.transform.position = parent.transform.position;
                obj.transform.rotation = parent.transform.rotation;
            }
        }

        /// <summary>
        /// Detaches to the scene root. For tagged objects it restores gravity and a solid collider
        /// and sets constraints to None, which also drops any constraints the object had before
        /// SetChildOf.
        /// </summary>
        public static void UnsetChild(GameObject child)
        {
            child.transform.parent = null;

            if(!child.CompareTag("Untagged"))
            {
                Rigidbody rb = child.GetComponent<Rigidbody>();
                rb.useGravity = true;
                rb.constraints = RigidbodyConstraints.None;

                child.GetComponent<Collider>().isTrigger = false;
            }
        }
    }

    public static class Declaration
    {
        /// <summary>
        /// Registers me as a player with the GameController's GetGameObjectsByTag, retrying once
        /// per frame while the lookup throws NullReferenceException, as it does when no
        /// GameController-tagged object exists yet. Each failure advances tries twice, in the catch
        /// and in the loop step, so failures at tries 0, 2, …, 18 make at most ten attempts and
        /// leave tries at 20, which logs the error; success leaves tries odd.
        /// </summary>
        public static IEnumerator DeclarePlayer(GameObject me)
        {
            bool declared = false;
            int tries;

            for(tries = 0; tries < 20 && !declared; ++tries)
            {
                // Assumed true; only the catch resets it, so only a throw causes another pass.
                declared = true;

                try
                {
                    GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().AddPlayers(me);
                }
                catch (NullReferenceException)
                {
                    Debug.LogWarning("GameController not found...");
                    declared = false;
                    ++tries;
                }

                if(!declared) {
                    // The yield sits outside the try, because C# forbids yield return inside a try
                    // block that has a catch.
                    yield return new WaitForEndOfFrame();
                }
            }

            if(tries == 20) {
                Debug.LogError(me.name + " has not been declared to GameResources.");
            }
        }

        /// <summary>
        /// Same retry scheme as DeclarePlayer, registering through AddEnemy.
        /// </summary>
        public static IEnumerator DeclareEnemy(GameObject me)
        {
            bool declared = false;
            int tries;

            for(tries = 0; tries < 20 && !declared; ++tries)
            {
                declared = true;

                try
                {
                    GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().AddEnemy(me);
                }
                catch (NullReferenceException)
                {
                    Debug.LogWarning("GameController not found...");
                    declared = false;
                    ++tries;
                }

                if(!declared) {
                    yield return new WaitForEndOfFrame();
                }
            }

            if(tries == 20) {
                Debug.LogError(me.name + " has not been declared to GameResources.");
            }
        }

        /// <summary>
        /// Same retry scheme, registering through AddWeapon.
        /// </summary>
        public static IEnumerator DeclareWeapon(GameObject me)
        {
            bool declared = false;
            int tries;

            for(tries = 0; tries < 20 && !declared; ++tries)
            {
                declared = true;

                try
                {
                    GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().AddWeapon(me);
                }
                catch (NullReferenceException)
                {
                    Debug.LogWarning("GameController not found...");
                    declared = false;
                    ++tries;
                }

               if(!declared) {
                    yield return new WaitForEndOfFrame();
                }
            }

            if(tries == 20) {
                Debug.LogError(me.name + " has not been declared to GameResources.");
            }
        }

        /// <summary>
        /// Same retry scheme, registering through AddShield.
        /// </summary>
        public static IEnumerator DeclareShield(GameObject me)
        {
            bool declared = false;
            int tries;

            for(tries = 0; tries < 20 && !declared; ++tries)
            {
                declared = true;

                try
                {
                    GameObject.FindWithTag("GameController").GetComponent<GetGameObjectsByTag>().AddShield(me);
                }
                catch (NullReferenceException)
                {
                    Debug.LogWarning("GameController not found...");
                    declared = false;
                    ++tries;
                }

                if(!declared) {
                    yield return new WaitForEndOfFrame();
                }
            }

            if(tries == 20) {
                Debug.LogError(me.name + " has not been declared to GameResources.");
            }
        }
    }

}
