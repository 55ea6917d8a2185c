/*
 * Fades a material colour property from a start colour to a target by lerping once per physics
 * step. SetAimColor stores the target, reads the start from the material and zeroes timeLine.
 * StartToChangeColor then lets FixedUpdate advance the fade. When timeLine reaches 1, the run
 * stops and the target becomes the new start colour.
 */
using UnityEngine;


public class ChangeColorGradually : MonoBehaviour 
{
    [SerializeField] private Renderer render;

    

    private bool isColorChangeStart;
    private bool isInstantlyChangeColor;

    private float timeLine;
    public float timeDuration = 600f;
    public float colorChangeSpeed;

    private Color colorPerSecond;
    private Color currentColor;
    private Color aimColor;

    private string colorPara = "_Color";


    #region Custom Method 

    void FixedUpdate ()
    {
        if (isColorChangeStart)
        {
            if (isInstantlyChangeColor)
            {
                // Instant mode adds the raw step time, so the fade completes in about one second.
                // When it ends, timeLine is already at least 1, so the next step takes the slow
                // branch's finish path.
                if (timeLine < 1f)
                {
                    timeLine += Time.deltaTime;

                    render.material.SetColor(colorPara, Color.Lerp(currentColor, aimColor, timeLine));
                }
                else
                {
                    isInstantlyChangeColor = false;
                }
            }
            else
            {
                if (timeLine < 1f)
                {
                    // Dividing by timeDuration stretches the fade. With 600, timeLine gains 1/600
                    // per second and reaches 1 after ten minutes.
                    timeLine += Time.deltaTime / timeDuration;

                    render.material.SetColor(colorPara, Color.Lerp(currentColor, aimColor, timeLine));
                }
                else
                {                    
                    isColorChangeStart = false;
                    currentColor = aimColor;
                }
            }
        }
    }

    public void Reset (string para)
    {
        render.material.SetColor(colorPara,new Color(95f/255f,211f/255f,1f,253f/255f));

    }

	public void SetAimColor (Color c, string para)
	{
        aimColor = c;
        colorPara = para;
        currentColor = render.material.GetColor(para);
        timeLine = 0f;
	}

    public Color GetCurrentColor (string para)
    {
        return render.material.GetColor(para);
    }

    public void SetRenderer (Renderer ren)
    {
        render = ren;
    }

    /// <summary>
    /// This does not reset timeLine. After a finished run, calling it again without SetAimColor
    /// ends on the next step, because timeLine is still at least 1.
    /// </summary>
    public void StartToChangeColor ()
    {
        if (!isColorChangeStart)
        {
            isColorChangeStart = true;
        }
    }

    public void StopChangingColor ()
    {
        if (isColorChangeStart)
        {
            isColorChangeStart = false;
        }
    }

    public void InstantlyChangeColor ()
    {
        isInstantlyChangeColor = true;
        timeLine = 0f;
    }

    #endregion
}
