using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The decorating machine's work on one chocolate: tints it, draws patterns, sprinkles and stamps into its own
/// copy of its texture (RGBA32 pixels, as ChocolateDrawable holds them), places fruits and nuts on it and swaps
/// its shape.
/// </summary>
public class ChocolateCustomizationManager : MonoBehaviour
{
    [SerializeField]
    private MeshFilter meshFilter;

    [SerializeField]
    private MeshCollider meshCollider;

    [SerializeField]
    private Renderer chocolateRenderer;

    [SerializeField]
    private float colourTime = 1f;

    [SerializeField]
    private float fruitNutDistance = 0.5f;

    private Chocolate chocolate;

    private Texture2D texture;

    private bool isBusy;

    private Tweener colourTween;

    private List<Transform> fruitsNuts = new List<Transform>();

    public void Initialise(Chocolate c)
    {
        chocolate = c;
        chocolateRenderer.material.color = chocolate.GetStartColor();
        SetTexture((Texture2D)chocolateRenderer.material.mainTexture);
    }

    // The chocolate draws into a copy, so that the shared texture stays clean.
    private void SetTexture(Texture2D source)
    {
        texture = new Texture2D(source.width, source.height);
        texture.SetPixels(source.GetPixels());
        texture.Apply();
        chocolateRenderer.material.mainTexture = texture;
    }

    public void AddColour(Color color, ChocolateColour colour)
    {
        chocolate.SetChocolateColour(colour, color);
        isBusy = true;
        chocolateRenderer.material.color = chocolate.GetPreviousColor();
        colourTween = chocolateRenderer.material.DOColor(color, colourTime).OnComplete(() => isBusy = false);
    }

    public bool IsBusy()
    {
        return isBusy;
    }

    public void AddPattern(byte[] pixels, int width, int height)
    {
        for (int y = 0; y < texture.height; y++)
        {
            for (int x = 0; x < texture.width; x++)
            {
                Blend(x, y, pixels, width, x * width / texture.width, y * height / texture.height);
            }
        }
        texture.Apply();
    }

    public void AddSprinkle(Vector2 textureCoord, byte[] pixels, int width, int height)
    {
        AddStamp(textureCoord, pixels, width, height, 0f);
    }

    public void AddStamp(Vector2 textureCoord, byte[] pixels, int width, int height, float angle)
    {
        Vector2 centre = new Vector2(textureCoord.x * texture.width, textureCoord.y * texture.height);
        Vector2 half = new Vector2(width, height) / 2f;
        float radius = half.magnitude;
        Quaternion rotation = Quaternion.Euler(0f, 0f, angle);
        for (int y = (int)(centre.y - radius); y <= centre.y + radius; y++)
        {
            for (int x = (int)(centre.x - radius); x <= centre.x + radius; x++)
            {
                Vector3 source = rotation * new Vector3(x + 0.5f - centre.x, y + 0.5f - centre.y, 0f);
                int sourceX = Mathf.FloorToInt(source.x + half.x), sourceY = Mathf.FloorToInt(source.y + half.y);
                if (x >= 0 && y >= 0 && x < texture.width && y < texture.height && sourceX >= 0 && sourceY >= 0 && sourceX < width && sourceY < height)
                {
                    Blend(x, y, pixels, width, sourceX, sourceY);
                }
            }
        }
        texture.Apply();
    }

    // Lays one RGBA32 source pixel over the texture by its alpha.
    private void Blend(int x, int y, byte[] pixels, int width, int sourceX, int sourceY)
    {
        int i = (sourceY * width + sourceX) * 4;
        Color source = new Color32(pixels[i], pixels[i + 1], pixels[i + 2], pixels[i + 3]);
        Color colour = Color.Lerp(texture.GetPixel(x, y), source, source.a);
        colour.a = 1f;
        texture.SetPixel(x, y, colour);
    }

    public void ChangeShape(Mesh mesh, Texture2D shapeTexture)
    {
        meshFilter.mesh = mesh;
        meshCollider.sharedMesh = mesh;
        SetTexture(shapeTexture);
    }

    public List<Transform> GetFruitsNuts()
    {
        return fruitsNuts;
    }

    public void AddFruitNut(Vector3 position, Transform fruitNut, float time)
    {
        fruitNut.parent = chocolate.MyTransform;
        fruitNut.DOMove(position, time);
        fruitNut.GetComponent<Collider>().enabled = false;
        fruitsNuts.Add(fruitNut);
    }

    public Transform GetClosestFruitNut(Vector3 position)
    {
        Transform closest = null;
        float minimumDistance = fruitNutDistance;
        foreach (Transform fruitNut in fruitsNuts)
        {
            float distance = (fruitNut.position - position).CopyChangeY(0f).magnitude;
            if (distance < minimumDistance)
            {
                minimumDistance = distance;
                closest = fruitNut;
            }
        }
        return closest;
    }

    public void EnableFruitNut(Transform fruitNut)
    {
        fruitsNuts.Remove(fruitNut);
        fruitNut.GetComponent<Collider>().enabled = true;
    }

    public void DisableMeshCollider()
    {
        meshCollider.enabled = false;
    }

    public void FinishedCustomising()
    {
        if (colourTween != null)
        {
            colourTween.Kill(true);
        }
        isBusy = false;
    }
}
