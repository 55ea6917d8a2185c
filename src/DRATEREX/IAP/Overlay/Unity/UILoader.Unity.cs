/*
 * Loads the IAPOverlay scene additively once the DPIAP language module has loaded. It then takes
 * the starter screen, and the store screen for the current orientation, from the UnityUIStorage
 * component on one of the scene's root objects. The promise is built with autostart off, so the
 * scene load begins only from the language callback. The storage object is kept alive across later
 * scene loads. UnityIAPUIHelper holds shared layout sizes and decides orientation from the screen
 * dimensions.
 */
using DRATEREX.Base.Language;
using DRATEREX.IAP.Overlay.UI;
using DRATEREX.IAP.Promises;
using JetBrains.Annotations;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DRATEREX.IAP.Overlay.Unity
{
    [UsedImplicitly]
    public class UILoader : IUILoader
    {
        private const string IAPSceneId = "IAPOverlay";

        private UnityUIStorage _unityUIStorage;
        private UnityPromise<IAPViews> _promise;

        public UILoader()
        {
        }

        public IPromise<IAPViews> LoadUI()
        {
            // Not started here; OnModuleLanguageLoaded starts it once the language module is ready.
            _promise = new UnityPromise<IAPViews>(LoadSceneEnumerator(), false);
            DPBaseLanguageManager.Instance.LoadModuleLanguage(IAP.IAPModuleKey, OnModuleLanguageLoaded);

            return _promise;
        }

        private void OnModuleLanguageLoaded()
        {
            _promise.Start();
        }

        private IEnumerator LoadSceneEnumerator()
        {
            var loadingOperation = SceneManager.LoadSceneAsync(IAPSceneId, LoadSceneMode.Additive);
            while (!loadingOperation.isDone)
            {
                // Yielding the operation waits on it, and the loop ends when isDone becomes true.
                yield return loadingOperation;
            }

            FindUnityUIStorage();
            // Keeps the overlay alive when other scenes load or unload; throws if no root object
            // carries UnityUIStorage.
            Object.DontDestroyOnLoad(_unityUIStorage.gameObject);

            _promise.Result = new IAPViews(GetStarterUI(), GetStoreUI());
        }

        private IStarterUI GetStarterUI()
        {
            return _unityUIStorage.GetStarterUI();
        }

        private IStoreUI GetStoreUI()
        {
            // Orientation is read once at load time, so a later rotation doesn't change which
            // store screen was returned.
            var isLandscape = UnityIAPUIHelper.IsLandscape();

            return _unityUIStorage.GetStoreUI(isLandscape);
        }

        private void FindUnityUIStorage()
        {
            var scene = GetIAPScene();
            var gameObjects = scene.GetRootGameObjects();

            // Takes the first root object that has the component; child objects are not searched.
            for (var i = 0; i < gameObjects.Length; i++)
            {
                _unityUIStorage = gameObjects[i].GetComponent<UnityUIStorage>();
                if (_unityUIStorage != null)
                {
                    break;
                }
            }
        }

        private Scene GetIAPScene()
        {
            return SceneManager.GetSceneByName(IAPSceneId);
        }
    }

    /// <summary>
    /// Scene component whose serialized fields reference the starter screen and the two store
    /// layouts.
    /// </summary>
    public class UnityUIStorage : MonoBehaviour
    {
        [SerializeField] private UnityStarterUI _starter;
        [SerializeField] private UnityStoreUI _storeLandscape;
        [SerializeField] private UnityStoreUI _storePortrait;

        public IStarterUI GetStarterUI()
        {
            return _starter;
        }

        public IStoreUI GetStoreUI(bool isLandscape)
        {
            if (isLandscape)
            {
                return _storeLandscape;
            }
            else
            {
                return _storePortrait;
            }
        }
    }

    public static class UnityIAPUIHelper
    {
        public static readonly Vector2 GapBetweenItems = new Vector2(80, 60);
        public static readonly Vector2 LargeItemSizeLandscape = new Vector2(1160, 1345);
        public static readonly Vector2 SmallItemSizeLandscape = new Vector2(1160, 630);
        public static readonly Vector2 SmallItemSizePortrait = new Vector2(1550, 756);

        public static bool IsLandscape()
        {
            // A square screen counts as portrait: 1920x1080 is landscape, while 1080x1920 and
            // 1000x1000 are portrait.
            return Screen.width > Screen.height;
        }
    }
}
