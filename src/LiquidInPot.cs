/*
 * Animates the liquid that fills a pot. Once raising is switched on, Update first grows the
 * liquid's scale from zero and then moves it upward at a rate set by the last speed. When its
 * world height reaches the liquidMaxHeight marker, it stops the smoke and raises
 * onLiquidReachMaxHeight a single time. StartRaising works as an on/off switch with a 0.5
 * threshold. Reset puts the liquid back at its starting local position with zero scale, ready for
 * the next fill.
 */
using UnityEngine;
using DG.Tweening;
using ZenvoRix;

public class LiquidInPot : MonoBehaviour
{
    public delegate void LiquidHandler();
    /// <summary>
    /// Raised at most once per fill, because isLiquidReachMaxHeight stays true until Reset clears
    /// it.
    /// </summary>
    public event LiquidHandler onLiquidReachMaxHeight;

    [SerializeField] private Transform liquidMaxHeight;
    [SerializeField] private Renderer liquidSurface;
    [SerializeField] private ParticleSystem bubles;
    [SerializeField] private ParticleSystem smoke;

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

    private Transform _transform; //Do not use!
    /// <summary>
    /// Captured in Start and restored by Reset, so it is relative to whatever parent the liquid had
    /// when Start ran.
    /// </summary>
    private Vector3 startPosition;
    private float raiseSpeed;
    private bool isRaiseStart;
    private bool isLiquidReachMaxHeight = false;

    void Start()
    {
        startPosition = MyTransform.localPosition;
    }

    void Update()
    {
        if (isRaiseStart)
        {
            Vector3 currentPosition = MyTransform.position;

            // Compares world-space heights, so the marker can live anywhere in the hierarchy.
            if (currentPosition.y < liquidMaxHeight.position.y)
            {
                // Growth phase. For a uniform scale s, the magnitude is s·√3, so growth stops near
                // s ≈ 1.155. Starting from zero at one unit per second, that takes about 1.15 s
                // before rising begins.
                if (MyTransform.localScale.magnitude < 2)
                {
                    MyTransform.localScale += Vector3.one * Time.deltaTime;
                }
                else
                {
                    // Moves in local axes at speed/10 units per second. For example, speed 0.8
                    // rises 0.08 units per second.
                    MyTransform.Translate(Vector3.up * Time.deltaTime * raiseSpeed / 10f);
                }
            }
            else  if (!isLiquidReachMaxHeight)
            {
                // Setting the flag first keeps later frames above the marker from stopping smoke
                // or firing the event again.
                isLiquidReachMaxHeight = true;
                smoke.Stop();

                if (onLiquidReachMaxHeight != null)
                {
                    onLiquidReachMaxHeight();
                }
            }
        }
    }

    public void SetLiquidColor(Color color)
    {
        bubles.startColor = color;
        liquidSurface.material.SetColor("_Color", color);
        bubles.GetComponent<Renderer>().material.SetColor("_Color", color);
    }

    public void StartRaising(float speed)
    {
        // Speeds below 0.5 count as off. raiseSpeed is left unchanged, but clearing isRaiseStart
        // halts Update's movement.
        if (speed < 0.5f)
        {
            if (isRaiseStart)
            {
                isRaiseStart = false;

                smoke.Stop();
                bubles.Stop();
            }
        }
        else
        {
            if (!isRaiseStart)
            {
                isRaiseStart = true;

                smoke.Play();
                bubles.Play();
            }

             // Updated on every call while on, so a changing dial adjusts the rate without
             // restarting the particles.
             raiseSpeed = speed;
        }
    }

    public Bounds GetBounds()
    {
        return liquidSurface.bounds;
    }

    public void Reset()
    {
        isLiquidReachMaxHeight = false;
        isRaiseStart = false;
        raiseSpeed = 0f;

        MyTransform.localPosition = startPosition;
        // Zero scale makes the next fill go through the growth phase again.
        MyTransform.localScale = Vector3.zero;
        smoke.Stop();
        bubles.Stop();
    }

    public void StopBubble()
    {
        bubles.Stop();
    }
}
