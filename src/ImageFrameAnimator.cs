/*
 * Shows one sprite from a frame array on the sibling SpriteRenderer. Setting CurrentFrame only
 * stores the index. LateUpdate swaps the sprite once the index differs from the last one applied,
 * and enabling the component swaps it at once.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ImageFrameAnimator : MonoBehaviour
{
    // Private members
    private Sprite[] frames;
    private int currentFrame;
    private int lastFrameIndex;
    private SpriteRenderer spriteRenderer;

    public Sprite[] Frames
    {
        get
        {
            return frames;
        }
        set
        {
            frames = value;
        }
    }

    public int CurrentFrame
    {
        get
        {
            return currentFrame;
        }
        set
        {
            currentFrame = value;
        }
    }

    void OnEnable()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        UpdateMesh();
    }

    //Update our sprite to match the current frame
    void UpdateMesh()
    {
        if (frames == null || frames.Length == 0)
            return;

        // Mathf.Repeat wraps the index and writes it back. With 4 frames, index 5 shows frame 1
        // and index -1 shows frame 3.
        currentFrame = (int)Mathf.Repeat(currentFrame, frames.Length);

        if (spriteRenderer != null)
            spriteRenderer.sprite = frames[currentFrame];
    }

    //If we have a new frame, update the sprite
    void LateUpdate()
    {
        if (currentFrame != lastFrameIndex)
        {
            UpdateMesh();
            lastFrameIndex = currentFrame;
        }
    }
}
