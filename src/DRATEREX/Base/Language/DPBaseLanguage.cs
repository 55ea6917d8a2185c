namespace DRATEREX.Base.Language
{
    /// <summary>
    /// The languages the game can show. English is the language the texts are written in, so it needs
    /// no translation; the lower-case name is the backend's language argument.
    /// </summary>
    public enum DPBaseLanguage
    {
        English,
        German,
        Norwegian
    }
}
