namespace DRATEREX.Base
{
    /// <summary>
    /// The values of the runtime settings' cross-promotion overlay mode: the full overlay, or the network
    /// overlay that loads only the about-us and settings modules, its about-us button opening the settings.
    /// </summary>
    public static class OverlayMode
    {
        public const int standard = 0;
        public const int pandaNetwork = 1;
    }
}
