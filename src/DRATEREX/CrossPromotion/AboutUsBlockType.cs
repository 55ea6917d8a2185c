namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// The optional blocks of the about-us page; the backend's aboutUsBlocks name them, in any case.
    /// </summary>
    public enum AboutUsBlockType
    {
        NewsletterBlock,
        RateUsBlock
    }
}
