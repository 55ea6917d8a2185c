using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// this is for prefab testing only.
/// </summary>

public class FakeDataHelper : MonoBehaviour {


    public List<Candy> GetFakeCandy() {
        List<Candy> list = new List<Candy>();
        Candy[] candies = GetComponentsInChildren<Candy>();
        foreach (Candy candy in candies) {
            list.Add(candy);
        }
        return list;
    }

}
