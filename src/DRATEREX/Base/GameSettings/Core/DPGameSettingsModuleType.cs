namespace DRATEREX.Base.GameSettings.Core
{
    /// <summary>
    /// The settings a player can change or act on. The lower-case name of each is its settings panel's name
    /// (CPSettingsUIPanels); RESETIAP has no panel. The order is stored in the settings modules' data.
    /// </summary>
    public enum DPGameSettingsModuleType
    {
        MUSIC,
        SFX,
        ADS,
        CUSTOM,
        RESETGAME,
        RESETIAP
    }
}
