/*
 * On Start, applies the inspector-set taste and colour to a Candy on the same object, and does
 * nothing when there is none.
 */
using UnityEngine;

public class FakeData : MonoBehaviour {

    [SerializeField]
    private TasteType testTasteType;

    [SerializeField]
    private Color color;

    void Start() {
        SetFakeData();
    }

    void SetFakeData() {
        Candy candy = GetComponent<Candy>();
        if (candy != null) {
            candy.SetTaste(testTasteType);
            candy.SetColor(color);
        }
    }
}
