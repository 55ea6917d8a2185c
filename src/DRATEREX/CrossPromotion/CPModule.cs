/*
 * Base for each overlay module: on Awake a module hands itself to CPManager, which calls
 * Initialize on every module once all have reported, then CheckIfModuleCanBeShow and
 * InitializeBackendDataToUI once data is parsed. Opening and closing swap the shared overlay
 * camera's depth so the overlay draws over or under the game, and isOpen keeps a second open from
 * repeating that work.
 */
using UnityEngine;

namespace DRATEREX.CrossPromotion
{

    /// <summary>
    /// Base class for every cross promotion Module.
    /// </summary>
    [RequireComponent(typeof(CPModuleOrientationSelector))]
    public abstract class CPModule : MonoBehaviour, IInitializable
    {
        /// <summary>
        /// Type of the Module that specific inherit class is in charge of.
        /// </summary>
        public CPModuleType ModuleType { get; private set; }

        [HideInInspector]
        public Canvas canvas; //Canvas on which this module works
        [HideInInspector]
        public bool canBeShow = false; //Can this module be shown

        private bool isOpen = false;
        public bool IsOpen
        {
            get { return isOpen; }
        }
        
        private CPModuleOrientationSelector cpModuleOrientationSelector;

        /// <summary>
        /// Needs CPManager.instance to be set already, so the manager's scene must be awake before
        /// any module scene loads.
        /// </summary>
        private void Awake()
        {
            ModuleType = (CPModuleType)System.Enum.Parse(typeof(CPModuleType), gameObject.scene.name);
            DontDestroyOnLoad(gameObject);
            CPManager.instance.OnModuleLoaded(this);
        }

        /// <summary>
        /// Called from subclass Initialize; RequireComponent guarantees the selector exists on this
        /// object.
        /// </summary>
        protected void InitializeModuleOrientation()
        {
            cpModuleOrientationSelector = GetComponent<CPModuleOrientationSelector>();
            cpModuleOrientationSelector.Initialize();
        }

        /// <summary>
        /// canvas is hidden from the inspector and must be assigned before a subclass calls this.
        /// </summary>
        protected void RegisterCameraToCanvas()
        {
            canvas.worldCamera = CPManager.GetCPCamera();
        }
        
        /// <summary>
        /// Method that add elements (Scripts and GameObjects) to the list where will be initialized with Initialize method, this will speed up the time executing module initialization.
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// Check is the module can appear depending of the values gave by the Backend and configured in the DPLoader.
        /// </summary>
        public virtual void CheckIfModuleCanBeShow()
        {
            //Override in inherited classes
        }

        /// <summary>
        /// Initialize the UI with information, this will take action depending of the module, can change some values or the whole UI.
        /// </summary>
        public abstract void InitializeBackendDataToUI();

        public virtual void OnOpenModule()
        {
            if (CPHelper.SingleInputCheck())
            {
                if (isOpen)
                {
                    return;
                }
                
                // Depth 95 is above the 90 set on close; Unity renders higher-depth cameras later,
                // so they appear on top.
                CPManager.GetCPCamera().depth = 95; //Change the camera depth to force the CP in from of the game.
                isOpen = true;
            }
        }

        public virtual void OnCloseModule()
        {
            isOpen = false;
            CPManager.GetCPCamera().depth = 90; //Change the camera depth to be able to see the game in from of this.
        }
    }
}
