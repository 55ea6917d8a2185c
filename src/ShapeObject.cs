/*
 * Exposes a serialized WinegumShape value and renderer, plus lazily cached Transform and Collider
 * lookups for scripts that handle shaped pieces.
 */
using UnityEngine;

public class ShapeObject : MonoBehaviour
{
    [SerializeField] private WinegumShape _shape;
    [SerializeField] private Renderer _renderer;

    private Transform _transform;
    private Collider _collider;

    public WinegumShape shape
    {
        get
        {
            return _shape;
        }
    }

    public Renderer renderer
    {
        get
        {
            return _renderer;
        }
    }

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

    public Collider MyCollider
    {
        get
        {
            // The lookup is cached after the first non-null result. If there is no Collider,
            // GetComponent runs again on each access.
            if (_collider == null)
            {
                _collider = GetComponent<Collider>();
            }

            return _collider;
        }
    }
}
