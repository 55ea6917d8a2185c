namespace DRATEREX.CrossPromotion
{
    /// <summary>
    /// The cross-promotion modules; each name is the name of the module's scene, which CPManager loads additively.
    /// </summary>
    public enum CPModuleType
    {
        CPAboutUs,
        CpSettings,
        CPPromo,
        CPNews
    }
}
