using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DRATEREX.Base.TestMode
{
    /// <summary>
    /// Test mode's on-screen log: an overlay canvas whose text shows the latest log messages, newest last,
    /// each but a plain log with its type in front. It is created and initialized by
    /// <see cref="DPMobileDebugConsoleController"/>, lives across scene loads, and goes with its game object.
    /// </summary>
    public class DPMobileDebugConsole : MonoBehaviour
    {
        public static DPMobileDebugConsole instance;

        private const int MaxShownMessages = 30;
        private readonly List<string> shownMessages = new List<string>();
        private Text logText;

        private void Awake()
        {
            instance = this;
        }

        public void Initialize()
        {
            DontDestroyOnLoad(gameObject);

            Canvas canvas = gameObject.AddComponent<Canvas>();
            canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            canvas.sortingOrder = short.MaxValue;

            GameObject logTextObject = new GameObject("Log", typeof(RectTransform));
            RectTransform logTextTransform = logTextObject.GetComponent<RectTransform>();
            logTextTransform.SetParent(transform, false);
            logTextTransform.anchorMin = Vector2.zero;
            logTextTransform.anchorMax = Vector2.one;
            logTextTransform.sizeDelta = Vector2.zero;

            logText = logTextObject.AddComponent<Text>();
            logText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
            logText.alignment = TextAnchor.LowerLeft;
            logText.raycastTarget = false;

            Application.logMessageReceived += HandleOnLogMessageReceived;
        }

        private void HandleOnLogMessageReceived(string message, string stackTrace, LogType type)
        {
            shownMessages.Add(type == LogType.Log ? message : type + ": " + message);
            if (shownMessages.Count > MaxShownMessages)
            {
                shownMessages.RemoveAt(0);
            }
            logText.text = string.Join("\n", shownMessages.ToArray());
        }

        private void OnDestroy()
        {
            Application.logMessageReceived -= HandleOnLogMessageReceived;
            if (instance == this)
            {
                instance = null;
            }
        }
    }
}
