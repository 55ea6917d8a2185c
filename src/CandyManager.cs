/*
 * Static pool of every Candy: candies add and remove themselves, Spawn reactivates the first
 * inactive one, and queries filter by activity or distance. A second list holds customised
 * candies, detached and kept across scene loads; reading it prunes destroyed entries, and
 * CleanCandyList destroys them all.
 */
using System.Collections.Generic;
using UnityEngine;

using ZenvoRix;

public class CandyManager
{
    private static List<Candy> candies;
    private static List<Candy> customisedCandies;

    private static int numberOfActiveCandies;

    public static void AddCandy(Candy candy)
    {
        // The first candy's Awake creates the list; the other methods assume it exists.
        if (candies == null)
        {
            candies = new List<Candy>();
        }

        candies.Add(candy);
    }

    public static void RemoveCandy(Candy candy)
    {
        candies.Remove(candy);
        // The counter is decremented only for a candy still active when removed.
        if (!candy.gameObject.activeSelf) return;
        numberOfActiveCandies--;
    }

    public static List<Candy> GetCandies()
    {
        return candies;
    }

    public static Candy GetClosestCandy(Vector3 position)
    {
        float minDistance = float.MaxValue;
        Candy closestCandy = null;

        foreach (var candy in candies)
        {
            // Squared distances keep the order without a square root; inactive candies are
            // skipped, and null is returned if none is active.
            float distance = (candy.MyTransform.position - position).sqrMagnitude;

            if (distance < minDistance && candy.gameObject.activeSelf)
            {
                closestCandy = candy;
                minDistance = distance;
            }
        }

        return closestCandy;
    }

    public static List<KeyValuePair<float, Candy>> GetClosestCandies(Vector3 position)
    {
        List<KeyValuePair<float, Candy>> candyList = new List<KeyValuePair<float, Candy>>();

        foreach (Candy candy in candies)
        {
            // Unlike GetClosestCandy, this includes inactive candies; each pair holds the squared
            // distance and the candy.
            candyList.Add(new KeyValuePair<float, Candy>((position - candy.transform.position).sqrMagnitude, candy));
        }

        // Sorts ascending, so index 0 is the nearest; List.Sort is unstable, so equal distances
        // may come in any order.
        candyList.Sort(delegate(KeyValuePair<float, Candy> first, KeyValuePair<float, Candy> next)
        {
            return first.Key.CompareTo(next.Key);
        });

        return candyList;
    }

    public static Candy Spawn(Vector3 position, Quaternion rotation)
    {
        // Reuses the first inactive candy in registration order; no object is created, so when all
        // are active it logs and returns null.
        foreach (var candy in candies)
        {
            if (candy.gameObject.activeSelf == false)
            {
                // Set position
                candy.transform.position = position;
                candy.transform.rotation = rotation;

                // Activate candy
                candy.gameObject.SetActive(true);

                ++numberOfActiveCandies;
                return candy;
            }
        }

        Debug.Log("You don't have any candy in the scene");
        return null;
    }

    public static List<Candy> GetAllActiveCandies()
    {
        List<Candy> activeCandies = new List<Candy>();

        foreach (Candy candy in candies)
        {
            if (candy.gameObject.activeSelf)
            {
                activeCandies.Add(candy);
            }
        }

        return activeCandies;
    }

    public static int GetNumberOfActiveCandies()
    {
        return GetAllActiveCandies().Count;
    }

    public static void AddCustomisedCandy(Candy candy)
    {
        DPDragOnPlane dragScript = candy.GetComponent<DPDragOnPlane>();

        if (dragScript != null)
        {
            MonoBehaviour.DestroyImmediate(dragScript);
        }

        if (customisedCandies == null)
        {
            customisedCandies = new List<Candy>();
        }

        customisedCandies.Add(candy);

        // Unparenting is needed because DontDestroyOnLoad only applies to root objects.
        candy.MyTransform.parent = null;
        MonoBehaviour.DontDestroyOnLoad(candy.gameObject);
    }

    public static List<Candy> GetAllCustomisedCandies()
    {
        if (customisedCandies != null)
        {
            // Copy of the customised (available) candy
            List<Candy> _customisedCandies = new List<Candy>(customisedCandies);

            // Clear the available candy
            customisedCandies.Clear();

            // Check for null ref
            foreach (Candy candy in _customisedCandies)
            {
                // Unity's overloaded != is false for destroyed objects, so they are pruned; the
                // returned list is the stored list itself, not a copy.
                if (candy != null)
                {
                    customisedCandies.Add(candy);
                }
            }
        }

        // Returns null if no customised candy was ever added.
        return customisedCandies;
    }

    public static void CleanCandyList()
    {
        if (customisedCandies != null)
        {
            for (int i = 0; i < customisedCandies.Count; ++i)
            {
                if (customisedCandies[i] != null)
                {
                    MonoBehaviour.DestroyImmediate(customisedCandies[i].gameObject);
                }
            }

            customisedCandies.Clear();
        }
    }
}
