// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn; a button reports
// the host's click in its rect (EngineHost.ClickGui) during the OnGUI pass.
namespace UnityEngine
{
    public partial class GUI
    {
        public static bool Button(Rect position, string text) => EngineHost.GuiClicked(position);
        public static bool RepeatButton(Rect position, string text) => false;
    }
}
