/*
 * Holds the assets of one stamp type: its visual, stamp and shadow textures. In Awake it builds a
 * ChocolateDrawable from the stamp texture's raw bytes and size, so the pixel data is prepared
 * once per holder. The stamp head looks holders up by stamp type and reads them through the
 * getters.
 */
using UnityEngine;

public class ChocolateStampHolder : MonoBehaviour {
    [SerializeField] private ChocolateStamp type;
    [SerializeField] private Texture2D visual;
    [SerializeField] private Texture2D stamp;
    [SerializeField] private Texture2D shadow;

    private ChocolateDrawable stampDrawable;

    #region Unity Callbacks
    private void Awake()
    {
        stampDrawable = new ChocolateDrawable(stamp.GetRawTextureData(), stamp.width, stamp.height);
    }

    private void OnDestroy()
    {
        stampDrawable = null;
    }
    #endregion

    #region Custom Methods
    public ChocolateStamp GetStampType()
    {
        return type;
    }

    public Texture2D GetVisual()
    {
        return visual;
    }

    public Texture2D GetStamp()
    {
        return stamp;
    }

    public Texture2D GetShadow()
    {
        return shadow;
    }

    public ChocolateDrawable GetDrawable()
    {
        return stampDrawable;
    }
    #endregion
}
