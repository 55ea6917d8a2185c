using UnityEngine;

public class HalloweenStuffController : MonoBehaviour
{
    [SerializeField] GameObject[] halloweenStuff;

    void Start()
    {
        for (int i = 0; i < halloweenStuff.Length; i++)
        {
            bool enabled = DPRemoteSettings.IsHalloweenEventEnabled;

            halloweenStuff[i].SetActive(enabled);
        }
    }
}
