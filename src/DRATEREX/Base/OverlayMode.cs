namespace DRATEREX.Base
{
    /// <summary>
    /// The values of the runtime settings' cross-promotion overlay mode besides the full overlay (0): the network
    /// overlay loads only the about-us and settings modules, and its about-us button opens the settings.
    /// </summary>
    public static class OverlayMode
    {
        public const int pandaNetwork = 1;
    }
}
