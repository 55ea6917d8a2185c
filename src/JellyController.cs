/*
 * Bounces this body upward whenever it hits a Jelly. When changeColour is on, it also retints a
 * material by blending from the previous jelly colour to the new one.
 */
using UnityEngine;

public class JellyController : MonoBehaviour
{
    /// <summary>
    /// Both start as none, which matches no case below, so the first change sets only _MainTex.
    /// </summary>
    JellyColour currentColour = JellyColour.none;
    JellyColour previousColour = JellyColour.none;
    private Rigidbody _rigidbody;
    [SerializeField]
    private float bouncingForce = 10;

    [SerializeField]
    private Material colourMaterial;
    [SerializeField]
    private Texture redTexture;
    [SerializeField]
    private Texture blueTexture;
    [SerializeField]
    private Texture greenTexture;
    private float currentBlendValue;

    [SerializeField]
    private bool changeColour;

    private void OnCollisionEnter(Collision collision)
    {
        Jelly jelly = collision.gameObject.GetComponent<Jelly>();
       
        if (jelly != null)
        {
            // The rigidbody is fetched on the first jelly hit and cached after that.
            if (_rigidbody == null)
            {
                _rigidbody = GetComponent<Rigidbody>();
            }

            _rigidbody.AddForce(Vector3.up * bouncingForce);


            if (changeColour)
            {
                if (jelly.GetColour() != currentColour)
                {
                    previousColour = currentColour;
                    currentColour = jelly.GetColour();

                    // Colours other than red, green and blue leave the texture slots as they were.
                    switch (currentColour)
                    {
                        case JellyColour.red:
                            colourMaterial.SetTexture("_MainTex", redTexture);
                            break;
                        case JellyColour.green:
                            colourMaterial.SetTexture("_MainTex", greenTexture);
                            break;
                        case JellyColour.blue:
                            colourMaterial.SetTexture("_MainTex", blueTexture);
                            break;
                    }

                    switch (previousColour)
                    {
                        case JellyColour.red:
                            colourMaterial.SetTexture("_MainTex1", redTexture);
                            break;
                        case JellyColour.green:
                            colourMaterial.SetTexture("_MainTex1", greenTexture);
                            break;
                        case JellyColour.blue:
                            colourMaterial.SetTexture("_MainTex1", blueTexture);
                            break;
                    }

                    // A change resets the blend to 0.8, and each later hit on the same colour
                    // lowers it by 0.2, floored at 0: 0.8, 0.6, 0.4, 0.2, then about 0.
                    currentBlendValue = 0.8f;
                }
                else
                {
                    currentBlendValue -= 0.2f;
                    if (currentBlendValue < 0)
                    {
                        currentBlendValue = 0;
                    }
                }

                // colourMaterial is the referenced material itself, so every renderer sharing it
                // changes too.
                colourMaterial.SetFloat("_Blend1", currentBlendValue);
            }
        }
    }
}
