namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// The animations of the cross-promotion modules; each name is the animator state that is played.
    /// </summary>
    public enum CPAnimations
    {
        AnimateIn,
        AnimateOut,
        Show,
        Hide
    }
}
