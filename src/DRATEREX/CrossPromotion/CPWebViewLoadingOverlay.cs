/*
 * Provides one shared loading overlay for the web views, created lazily from a Resources prefab on
 * the first access to Instance. It shows a spinner and can swap it for a connection-problem panel.
 * Hiding it or pressing home closes the generic message popup and raises OnHideLoading. The
 * landscape or portrait root is chosen once, at creation, from the screen orientation, and
 * destroying the object clears the static reference so the next access builds a new overlay.
 */
using DRATEREX.Base;
using DRATEREX.Base.Language;

namespace DRATEREX.CrossPromotion
{
    using System;
    using UnityEngine;

    /// <summary>
    ///     This class manages a centralized loading overlay for <see cref="CPUniWebView" />. The overlay
    ///     is created on demand and destroyed when no
    ///     longer needed.
    /// </summary>
    public class CPWebViewLoadingOverlay : MonoBehaviour
    {
        [SerializeField]
        private GameObject landscape;

        [SerializeField]
        private GameObject portrait;

        [SerializeField]
        private GameObject loadingCanvas;

        [SerializeField]
        private GameObject popUpPanel;

        [SerializeField]
        private GameObject loadingSprite;

        private static CPWebViewLoadingOverlay instance;

        /// <summary>
        /// Raised at the end of each HideLoading and HomeButtonLogic call when set.
        /// </summary>
        public Action OnHideLoading;

        public static CPWebViewLoadingOverlay Instance
        {
            get
            {
                return GetInstance();
            }
        }

        public bool IsVisible
        {
            get
            {
                // Uses activeInHierarchy, so this is false whenever a parent is inactive, even if
                // loadingCanvas itself is active.
                return loadingCanvas.activeInHierarchy;
            }
        }

        private static CPWebViewLoadingOverlay GetInstance()
        {
            if (instance == null)
            {
                // Loads the prefab of this name from a Resources folder. GetComponent below finds
                // this script only if the prefab carries it.
                GameObject prefab = Resources.Load("CPWebViewLoadingOverlay") as GameObject;

                GameObject overlayObject = Instantiate(prefab);
                overlayObject.name = typeof(CPWebViewLoadingOverlay).Name;

                instance = overlayObject.GetComponent<CPWebViewLoadingOverlay>();


                // Runs before HideLoading so that HideLoading deactivates the orientation root
                // just chosen rather than the Inspector-assigned object.
                instance.SelectCPModuleBaseOnGameOrientation();
                instance.HideLoading();
                instance.popUpPanel.SetActive(false);

            }

            return instance;
        }

        private void SelectCPModuleBaseOnGameOrientation()
        {
            // Any of the three landscape values selects the landscape root, and every other
            // orientation selects portrait.
            if (Screen.orientation == ScreenOrientation.Landscape || Screen.orientation == ScreenOrientation.LandscapeLeft ||
                Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                loadingCanvas = landscape.gameObject;
            }
            else
            {
                loadingCanvas = portrait.gameObject;
            }

        }

        /// <summary>
        ///     Shows the overlay.
        /// </summary>
        public void ShowLoading()
        {
            loadingCanvas.SetActive(true);
            loadingSprite.SetActive(true);
            popUpPanel.SetActive(false);
        }

        /// <summary>
        ///     Hides the overlay.
        /// </summary>
        public void HideLoading()
        {
            loadingCanvas.SetActive(false);
            instance.popUpPanel.SetActive(false);
            DPGenericMessagePopUp.Close();

            if (OnHideLoading != null)
            {
                OnHideLoading();
            }
        }

        public void HomeButtonLogic()
        {
            // Does what HideLoading does and also marks the module as no longer on screen.
            CPLoader.SetIsModuleOnScreen = false;
            loadingCanvas.SetActive(false);
            instance.popUpPanel.SetActive(false);

            DPGenericMessagePopUp.Close();

            if (OnHideLoading != null)
            {
                OnHideLoading();
            }
        }

        public void ShowConectionProblemPopUp()
        {
            loadingSprite.SetActive(false);
            popUpPanel.SetActive(true);
        }

        public void CloseConectionProblemPopUp()
        {
            popUpPanel.SetActive(false);
            loadingSprite.SetActive(true);
        }

        private void OnDestroy()
        {
            // Only the current singleton clears the static field, so destroying another copy
            // leaves the live reference intact.
            if (instance == this)
            {
                instance = null;
            }

            Destroy(gameObject);
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape runs the home logic whether or not the overlay is visible.
                HomeButtonLogic();
            }
        }
    }
}
