/*
 * Drives the cross-promotion overlay from a single scene-level instance. On Awake it requests the
 * module language, and when that completes it loads the module scenes additively. Each module
 * reports back from its own Awake; once the count matches, the manager initializes them, starts
 * the data manager with cached JSON and registers their animation modules. When parsed data
 * arrives or settings allow the overlay, a coroutine fills each showable module's UI and, after
 * images load, permits the show animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DRATEREX.CrossPromotion.UI;
using DRATEREX.CrossPromotion.Data;
using DRATEREX.Base.EventAggregator;
using DRATEREX.Base;
using DRATEREX.Base.GameSettings;
using DRATEREX.Base.GameSettings.Core;
using DRATEREX.Base.Language;

namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Manager in charge of all the Cross Promotion modules of the prefabs, this will be the related whith the external data request and the adapt of the external data to the singleton.
    /// </summary>
    public class CPManager : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Set in Awake; every static getter here and every module's Awake dereference it, so they
        /// fail with a NullReferenceException when no manager exists.
        /// </summary>
        public static CPManager instance;
        
        [SerializeField]
        private Camera cpCamera;
        public static Camera GetCPCamera() { return instance.cpCamera; }

        private Scene cpMainScene;
        public static Scene GetCPMainScene() { return instance.cpMainScene; }

        private bool isAllModuleLoaded = false;
        public static bool IsAllModuleLoaded() { return instance.isAllModuleLoaded; }

        private bool isModuleLanguageLoaded = false;
        public static bool IsModuleLanguageLoaded() { return instance.isModuleLanguageLoaded; }

        private bool canAnimatedIn = false;
        /// <summary>
        /// True only while the status is Show and canAnimatedIn is set, so a hide blocks the
        /// delayed show in CPAnimationManager.
        /// </summary>
        public static bool CanAnimatedIn() { return instance.crossPromotionStatus == CrossPromotionStatus.Show && instance.canAnimatedIn; }

        /// <summary>
        /// modulesToLoadCount grows by one per LoadModule call and is the target that
        /// OnModuleLoaded compares the module list against.
        /// </summary>
        private int modulesToLoadCount = 0;
        private int modulesLoadedCount = 0;

        private List<CPModule> cpModulesList = new List<CPModule>();
        
        private CPAnimationManager cpAnimationManager;
        public static CPAnimationManager CPAnimationManager()
        {
            if (instance == null)
            {
                return null;
            }

            if (instance.cpAnimationManager == null)
            {
                instance.cpAnimationManager = instance.GetComponent<CPAnimationManager>();
            }
            return instance.cpAnimationManager;
        }

        private string jsonData;
        public string JsonData { get { return jsonData; } }

        CrossPromotionStatus crossPromotionStatus = CrossPromotionStatus.Show;
        
        /// <summary>
        /// Register the CPAnimationModule of the modules that dont need to be loaded with the rest,
        /// This happend in things like the about us button or the language that don't take too many time to load.
        /// </summary>
        public void RegisterModules()
        {
            // Adds the animation module of every registered module that has one; called from
            // InitializeModules.
            foreach (CPModule m in cpModulesList)
            {
                if (m.GetComponent<CPAnimationModule>() != null)
                {
                    cpAnimationManager.AnimationModules.Add(m.GetComponent<CPAnimationModule>());
                }
            }
        }
        
        void Awake()
        {
            instance = this;
            cpMainScene = SceneManager.GetActiveScene();
            DontDestroyOnLoad(gameObject); // the overlay stays over every scene of the game

            // This is a static event, so OnDestroy removes the handler and a destroyed manager is
            // not called.
            DPGameSettingsController.OnSettingsDataChangedWithType += OnSettingsDataChanged;
            Initialize();
        }

        /// <summary>
        /// Shows the overlay when settings allow it and hides it otherwise; the status stored by
        /// ShowHideCrossPromotion decides CanAnimatedIn.
        /// </summary>
        private void OnSettingsDataChanged(DPGameSettingsModuleType gameSettingsModuleType)
        {
            if (DPGameSettingsController.ShouldShowCrossPromotion())
            {
                canAnimatedIn = true;
                ShowHideCrossPromotion(CrossPromotionStatus.Show);
                StartCoroutine(WaitWithDataForModulesToLoad());
            }
            else
            {
                canAnimatedIn = false;
                ShowHideCrossPromotion(CrossPromotionStatus.Hide);
            }
        }

        /// <summary>
        /// Initialize the CPManager, this method calls the backend request methods.
        /// </summary>
        public void Initialize()
        {
            // Module scenes are loaded only from this callback, after the language data is in.
            DPBaseLanguageManager.Instance.LoadModuleLanguage(DPBaseModuleKeys.DPCrosspromotion, OnLoadModuleLanguageComplete);
            DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.version = CPModuleVersion.moduleVersion;
            DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.apiVersion = CPModuleVersion.apiVersion;

            cpAnimationManager = GetComponent<CPAnimationManager>();
            DPBaseEventAggregator.GetEvent<OnCPReceiveDataEvent>().Subscribe(OnCPReceiveData);
        }

        private void OnCPReceiveData(object args)
        {
            // Marks the data as remote and rewrites the cache file through the CpJsonData setter;
            // both assignments write it, and the received text is written last. The data manager
            // then gets the same text.
            CPBackendData.IsLocalBackendData = false;
            jsonData = args.ToString();
            CPBackendData.CpJsonData = null;
            CPBackendData.CpJsonData = jsonData;
            CPDataManager.Instance.InitializeUsingRemoteData(jsonData);
        }

        private void InitializeModules()
        {
            // Modules initialize before the data manager so their data-manager references exist
            // when parsed data triggers InitializeBackendDataToUI.
            foreach (CPModule m in cpModulesList)
            {
                m.Initialize();
            }

            // Subscribed before Initialize, so a parse that finishes during that call still
            // reaches the handler.
            CPDataManager.Instance.OnParseDataFinished += OnParseDataFinished;
            
            // Any data already cached is flagged local; when nothing is cached,
            // CPDataManager.Initialize receives null.
            if (CPBackendData.CpJsonData != null)
            {
                CPBackendData.IsLocalBackendData = true;
            }
            CPDataManager.Instance.Initialize(CPBackendData.CpJsonData);

            RegisterModules();
            
            // Set only after registration, so CPAnimationManager sees a complete list once it
            // stops waiting.
            isAllModuleLoaded = true;
            DPBaseEventAggregator.GetEvent<OnModuleInitializedEvent>().Publish(DPBaseModuleKeys.DPCrosspromotion);
        }

        private void OnLoadModuleLanguageComplete()
        {
            isModuleLanguageLoaded = true;
            LoadModules();
        }

        private void OnParseDataFinished(bool isParseDataFinished)
        {
            if (isParseDataFinished)
            {
                StartCoroutine(WaitWithDataForModulesToLoad());
            }
        }

        /// <summary>
        /// For each module, refreshes canBeShow and fills its UI if it may show; the promo module
        /// is filled regardless. It then waits for CPDataManager.ImagesHasBeenLoaded before
        /// allowing the show animation.
        /// </summary>
        private IEnumerator WaitWithDataForModulesToLoad()
        {
            while (!isAllModuleLoaded || !isModuleLanguageLoaded)
            {
                yield return null;
            }

            foreach (CPModule m in cpModulesList)
            {
                m.CheckIfModuleCanBeShow();

                if (m.canBeShow || m.ModuleType == CPModuleType.CPPromo)
                {
                    m.InitializeBackendDataToUI();
                }
            }
            while (!CPDataManager.ImagesHasBeenLoaded)
            {
                yield return null;
            }

            canAnimatedIn = true;
            yield return null;
        }

        /// <summary>
        /// Adds the module to the list of loaded modules, this is used to know when all the module are loaded.
        /// </summary>
        /// <param name="module">module loaded.</param>
        public void OnModuleLoaded(CPModule module)
        {
            cpModulesList.Add(module);
            modulesLoadedCount++;

            if (cpModulesList.Count == modulesToLoadCount)
            {
                InitializeModules();
            }
        }
        
        /// <summary>
        /// Loads the module with the convention of names, the name of the new scene must be the same of the enum defined in the backend.
        /// </summary>
        /// <param name="cpModuleType"></param>
        private void LoadModule(CPModuleType cpModuleType)
        {
            // The scene name is the enum name, e.g. CPModuleType.CpSettings loads a scene called
            // CpSettings, so the casing must match.
            modulesToLoadCount++;
            SceneManager.LoadSceneAsync(cpModuleType.ToString(), LoadSceneMode.Additive); 
        }

        private void LoadModules()
        {
            LoadModule(CPModuleType.CPAboutUs); //About us module.
            LoadModule(CPModuleType.CpSettings); //Settings module
            // pandaNetwork mode loads only about-us and settings, so the promo and news modules
            // never register.
            if (DPBase.Instance.RuntimeCoreData.crossPromotionInformationData.OverlayMode != OverlayMode.pandaNetwork)
            {
                LoadModule(CPModuleType.CPPromo); //Cross Promotion module
                LoadModule(CPModuleType.CPNews); //News module.
            }

        }
        
        /// <summary>
        /// Takes action on the cp modules tho hide or show the CP.
        /// </summary>
        /// <param name="crossPromotionStatus">Gives play in front if show and to the back if hide</param>
        public void ShowHideCrossPromotion(CrossPromotionStatus crossPromotionStatus)
        {
            // Cancels every coroutine on this component, including a pending
            // WaitWithDataForModulesToLoad, before changing the status.
            StopAllCoroutines();

            switch (crossPromotionStatus)
            {
                case CrossPromotionStatus.Hide:
                    this.crossPromotionStatus = CrossPromotionStatus.Hide;
                    cpAnimationManager.ForceCheckIfAnimationCanBePlayed(CPAnimations.Hide);
                    break;
                case CrossPromotionStatus.Show:
                    this.crossPromotionStatus = CrossPromotionStatus.Show;
                    cpAnimationManager.ForceCheckIfAnimationCanBePlayed(CPAnimations.Show);
                    break;
            }
        }

        void OnDestroy()
        {
            // Resets the loader's on-screen flag and unsubscribes from events that outlive this
            // object; the data manager is unsubscribed only when CPDataManager.IsPresent.
            CPLoader.SetIsModuleOnScreen = false;
            CPController.Disposal();

            cpModulesList.Clear();

            if (CPDataManager.IsPresent)
            {
                CPDataManager.Instance.OnParseDataFinished -= OnParseDataFinished;
            }

            DPGameSettingsController.OnSettingsDataChangedWithType -= OnSettingsDataChanged;
        }
    }
}
