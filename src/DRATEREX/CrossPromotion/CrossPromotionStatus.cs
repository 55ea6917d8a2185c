namespace DRATEREX.CrossPromotion.UI
{
    /// <summary>
    /// Whether the cross-promotion buttons are to be shown or hidden.
    /// </summary>
    public enum CrossPromotionStatus
    {
        Show,
        Hide
    }
}
