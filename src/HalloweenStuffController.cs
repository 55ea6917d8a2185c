/*
 * Once at start, shows or hides each assigned object according to the remote Halloween event flag.
 */
using UnityEngine;

public class HalloweenStuffController : MonoBehaviour
{
    [SerializeField] GameObject[] halloweenStuff;

    void Start()
    {
        for (int i = 0; i < halloweenStuff.Length; i++)
        {
            halloweenStuff[i].SetActive(DPRemoteSettings.IsHalloweenEventEnabled);
        }
    }
}
