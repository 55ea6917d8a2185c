/*
 * Keeps every target in a static list so that shooters can find the nearest one. On a bullet hit,
 * it passes the contact point and the bullet's colour texture to DrawImageAt. In edit mode it
 * repaints its child renderers with a base texture whenever gizmos draw.
 */
using System.Collections.Generic;
using UnityEngine;


public class SplashTarget : MonoBehaviour
{
    private static List<SplashTarget> splashTargets;
    [SerializeField]
    private Texture2D baseTexture;
    [SerializeField]
    private float reactionToSplashForce = 5;
    [SerializeField]
    private float maxVelocity = 5;
    [SerializeField]
    private new Renderer renderer;
    private Material material;
    private Texture2D paintedTexture;
    private Transform _transform;


    public Transform MyTransform
    {
        get
        {
            if (_transform == null)
            {
                _transform = GetComponent<Transform>();
            }
            return _transform;
        }
    }

    /// <summary>
    /// Compares squared distances, which rank targets the same as true distances without square
    /// roots; on a tie the earlier target wins. Null comes back when no target is left.
    /// </summary>
    public static SplashTarget GetClosest(Vector3 position)
    {
        if(splashTargets != null)
        {
            float bestSqrMagintude = float.MaxValue;
            float sqrMagnitude;
            SplashTarget closestTarget = null;
            foreach (SplashTarget target in splashTargets)
            {
                sqrMagnitude = (target.MyTransform.position - position).sqrMagnitude;
                if (sqrMagnitude < bestSqrMagintude)
                {
                    bestSqrMagintude = sqrMagnitude;
                    closestTarget = target;
                }
            }
            return closestTarget;
        }
        return null;
    }

    private void Awake()
    {
        if(splashTargets == null)
        {
            splashTargets = new List<SplashTarget>();
        }
        splashTargets.Add(this);
        // renderer.material gives this target its own material instance, cached once.
        material = renderer.material;
    }

    private void OnDestroy()
    {
        splashTargets.Remove(this);
    }

    private void OnEnable()
    {
      
    }

    private void SetUpMaterials(Texture2D withTexture)
    {
        // The true argument includes inactive children.
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        foreach (Renderer renderer in renderers)
        {
            renderer.material.mainTexture = withTexture;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        Bullet bullet = collision.gameObject.GetComponent<Bullet>();

        if (bullet != null)
        {
            // Only the first contact point is used.
            DrawImageAt(collision.contacts[0].point, bullet.GetSplashTexture());
        }
    }

    private void OnDrawGizmos()
    {
        // Returns in play mode, so the base texture is applied only while editing.
        if(Application.isPlaying)
        {
            return;
        }

        SetUpMaterials(baseTexture);
    }

    /// <summary>
    /// Paints the splash, centred where it hit, into this target's own copy of its base texture; the hit
    /// point in the renderer's local x and y, from -0.5 to 0.5, maps to the texture's width and height.
    /// </summary>
    void DrawImageAt(Vector3 position, Texture2D drawingTexture)
    {
        if (paintedTexture == null)
        {
            paintedTexture = new Texture2D(baseTexture.width, baseTexture.height);
            paintedTexture.SetPixels(baseTexture.GetPixels());
            material.mainTexture = paintedTexture;
        }
        Vector3 local = renderer.transform.InverseTransformPoint(position);
        int left = (int)((local.x + 0.5f) * paintedTexture.width) - drawingTexture.width / 2;
        int bottom = (int)((local.y + 0.5f) * paintedTexture.height) - drawingTexture.height / 2;
        for (int x = 0; x < drawingTexture.width; x++)
        {
            for (int y = 0; y < drawingTexture.height; y++)
            {
                Color splash = drawingTexture.GetPixel(x, y);
                paintedTexture.SetPixel(left + x, bottom + y, Color.Lerp(paintedTexture.GetPixel(left + x, bottom + y), splash, splash.a));
            }
        }
        paintedTexture.Apply();
    }
}
