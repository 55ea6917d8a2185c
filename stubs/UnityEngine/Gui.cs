// Stand-in for the Unity engine (UnityEngine): immediate-mode GUI. Nothing is drawn and no
// GUI input reaches them, so GUI controls report no press.
namespace UnityEngine
{
    public partial class GUI
    {
        public static bool Button(Rect position, string text) => false;
        public static bool RepeatButton(Rect position, string text) => false;
    }
}
