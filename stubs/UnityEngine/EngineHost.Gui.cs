// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI input. The host clicks a point of the GUI
// (GUI coordinates: from the screen's top left); in the next frame's OnGUI pass the GUI button whose rect holds
// that point reports the click.
namespace UnityEngine
{
    public static partial class EngineHost
    {
        private static Vector2? pendingGuiClick;
        private static Vector2? guiClick;

        public static void ClickGui(Vector2 point) => pendingGuiClick = point;

        internal static bool GuiClicked(Rect position) => guiClick.HasValue && position.Contains(guiClick.Value);

        private static void GuiPass()
        {
            guiClick = pendingGuiClick;
            pendingGuiClick = null;
            try { CallAll("OnGUI"); }
            finally { guiClick = null; }
        }
    }
}
