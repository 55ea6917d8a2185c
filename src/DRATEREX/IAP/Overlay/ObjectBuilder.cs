/*
 * Builds and wires the store objects. ObjectBuilder is a lazily created singleton that caches the
 * input processor, the connector, the translator and the timer, so the objects it builds share one
 * IAPBaseConnector and one timer. When IsMock is true it uses the Mocked* fields instead of real
 * services and keeps the built controllers in the Tested* fields. Real services come from
 * AssemblyUtility, which uses reflection to find a class in its own assembly that implements the
 * wanted interface and creates it with a parameterless constructor.
 */
namespace DRATEREX.IAP.Overlay
{
    using UI;
    using DRATEREX.IAP.Base;
    using Data;
    using System.Reflection;
    using System.Linq;
    using System;

    public class ObjectBuilder
    {
        //mocks
        public bool IsMock;
        /// <summary>
        /// These are read only at build time while IsMock is true, so they must be assigned before
        /// the objects that use them are built.
        /// </summary>
        public IScreenInfo MockedScreenInfo;
        public ISpriteLoader MockedSpriteLoader;
        public ILocker MockedLocker;
        public ITimer MockedTimer;
        public IPopup MockedPopup;
        /// <summary>
        /// Holds the last controller built while IsMock is true; otherwise it is left unchanged.
        /// </summary>
        public StarterUIController TestedStarterUIController;
        public StoreUIController TestedStoreUIController;

        private static ObjectBuilder _instance;
        private IAPInputProcessor _iapInputProcessor;
        private IIAPBaseConnector _iapBaseConnector;
        private ILanguageTranslator _languageTranslator;
        private ITimer _timer;

        public ObjectBuilder() { }

        public static ObjectBuilder Instance
        {
            // Created on first access and reused afterwards.
            get { return _instance ?? (_instance = new ObjectBuilder()); }
        }

        /// <summary>
        /// Returns a new logger on every call; nothing is cached.
        /// </summary>
        public static ILogger BuildLogger()
        {
            return AssemblyUtility.InstantiateLogger();
        }

        public ILanguageTranslator GetLanguageTranslator()
        {
            if (_languageTranslator == null)
            {
                _languageTranslator = AssemblyUtility.InstantiateLanguageTranslator();
            }
            return _languageTranslator;
        }

        /// <summary>
        /// Only the first call builds the processor. Later calls return it and ignore their
        /// listener and proxy arguments.
        /// </summary>
        public IAPInputProcessor BuildIAPInputProcessor(IIAPListener listener, IDPBaseProxy moduleProxy)
        {
            if (_iapInputProcessor == null)
            {
                _iapInputProcessor = new IAPInputProcessor(GetIAPBaseConnector(), listener, moduleProxy);
            }
            return _iapInputProcessor;
        }

        /// <summary>
        /// A new Flow is built on each call, but it gets the same cached connector and timer as the
        /// processor. Setup done by the flow is therefore what the processor's IsSetup and
        /// purchases see.
        /// </summary>
        public Flow BuildFlowCtrl(IFlowClient client)
        {
            return new Flow(AssemblyUtility.InstanciateUILoader(),
                AssemblyUtility.InstantiateIAPDataLoader(), GetIAPBaseConnector(), 
                GetTimer(), client);
        }

        public StarterUIController BuildStarterUIController(IStarterUI starterUI, Action onOpenShop)
        {
            StarterUIController controller = IsMock
                ? new StarterUIController(starterUI, onOpenShop, MockedScreenInfo)
                : new StarterUIController(starterUI, onOpenShop, AssemblyUtility.InstantiateScreenInfo());

            if (IsMock)
            {
                TestedStarterUIController = controller;
            }

            return controller;
        }

        public StoreUIController BuildStoreUIController(IStoreUI storeUI)
        {
            // Each store controller gets its own image loader flow and lock; only the timer inside
            // them is shared.
            var imageLoader = BuildImageLoaderFlow();

            IAPLock iapLock = BuildIAPLock();

            var controller = IsMock
                ? new StoreUIController(storeUI, imageLoader, iapLock, MockedScreenInfo)
                : new StoreUIController(storeUI, imageLoader, iapLock, AssemblyUtility.InstantiateScreenInfo());

            if (IsMock)
            {
                TestedStoreUIController = controller;
            }

            return controller;
        }

        public IPopup BuildPopup()
        {
            return IsMock ? MockedPopup : AssemblyUtility.InstantiatePopup();
        }

        #region Private Functions

        /// <summary>
        /// The item image loader and the flow that drives it are both given the one cached timer.
        /// </summary>
        private ImageLoaderFlow BuildImageLoaderFlow()
        {
            var itemImageLoader = IsMock
                ? new ItemImageLoader(MockedSpriteLoader, GetTimer())
                : new ItemImageLoader(AssemblyUtility.InstantiateSpriteLoader(), GetTimer());


            return new ImageLoaderFlow(itemImageLoader, GetTimer());
        }

        private IAPLock BuildIAPLock()
        {
            return IsMock
                ? new IAPLock(MockedLocker)
                : new IAPLock(AssemblyUtility.InstantiateLocker());
        }

        /// <summary>
        /// The first non-null timer is cached for all later calls. If IsMock was true at that
        /// point, MockedTimer is kept even after IsMock changes. A null MockedTimer is not cached,
        /// so it is read again on the next call.
        /// </summary>
        private ITimer GetTimer()
        {
            if (_timer == null)
            {
                if (IsMock)
                {
                    _timer = MockedTimer;
                }
                else
                {
                    _timer = AssemblyUtility.InstantiateTimer();
                }
            }
            
            return _timer;
        }

        /// <summary>
        /// The connector, and the IAPBase its constructor creates, are built once and shared by all
        /// callers.
        /// </summary>
        private IIAPBaseConnector GetIAPBaseConnector()
        {
            if (_iapBaseConnector == null)
            {
                _iapBaseConnector = new IAPBaseConnector();
            }
            return _iapBaseConnector;
        }
        #endregion
    }

    public static class AssemblyUtility
    {
        public static ILanguageTranslator InstantiateLanguageTranslator()
        {
            return (ILanguageTranslator) GetNewInstanceOfInterface(typeof (ILanguageTranslator));
        }

        public static IPopup InstantiatePopup()
        {
            return (IPopup) GetNewInstanceOfInterface(typeof (IPopup));
        }

        public static IAnalyticEventLogger InstantiateAnalyticEventLogger()
        {
            return (IAnalyticEventLogger)GetNewInstanceOfInterface(typeof(IAnalyticEventLogger));
        }

        public static IScreenInfo InstantiateScreenInfo()
        {
            return (IScreenInfo) GetNewInstanceOfInterface(typeof (IScreenInfo));
        }

        public static ILocker InstantiateLocker()
        {
            return (ILocker) GetNewInstanceOfInterface(typeof (ILocker));
        }

        public static IIAPDataLoader InstantiateIAPDataLoader()
        {
            return (IIAPDataLoader) GetNewInstanceOfInterface(typeof (IIAPDataLoader));
        }

        public static ILogger InstantiateLogger()
        {
            // InternalLogger is excluded so that some other ILogger class in the assembly is
            // chosen. If there is none, this returns null instead of InternalLogger.
            return (ILogger) GetNewInstanceOfInterface(typeof (ILogger), typeof(InternalLogger));
        }

        public static ISpriteLoader InstantiateSpriteLoader()
        {
            return (ISpriteLoader) GetNewInstanceOfInterface(typeof (ISpriteLoader));
        }

        public static IUILoader InstanciateUILoader()
        {
            return (IUILoader) GetNewInstanceOfInterface(typeof (IUILoader));
        }

        public static ITimer InstantiateTimer()
        {
            return (ITimer) GetNewInstanceOfInterface(typeof (ITimer));
        }

        /// <summary>
        /// Scans this assembly's types in the order GetTypes returns them. It takes the first type
        /// that is assignable to the interface, is not the interface itself and is not excluded.
        /// Returns null when no type matches. The chosen type needs a public parameterless
        /// constructor, or Activator.CreateInstance throws.
        /// </summary>
        private static object GetNewInstanceOfInterface(Type interfaceType, params Type[] typesToExlude)
        {
            var asm = typeof (AssemblyUtility).Assembly;
            Type[] assemblyTypes = asm.GetTypes();
            Type type = null;
            foreach (Type candidateType in assemblyTypes)
            {
                bool candidateTypeImplementInterface = interfaceType.IsAssignableFrom(candidateType);
                bool candidateTypeIsNotTheInterface = !interfaceType.Equals(candidateType);
                bool isNotExcludedType = !typesToExlude.Contains(candidateType);
                if (candidateTypeImplementInterface && candidateTypeIsNotTheInterface && isNotExcludedType)
                {
                    type = candidateType;
                    break;
                }
            }

            return type == null ? null : Activator.CreateInstance(type);
        }
    }

    /// <summary>
    /// Writes to the console, but Enabled starts false, so Log prints nothing until Toggle(true) is
    /// called.
    /// </summary>
    public class InternalLogger : ILogger
    {
        public InternalLogger() { }

        public bool Enabled { get; private set; }

        public void Toggle(bool enabled)
        {
            Enabled = enabled;
        }

        public void Log(string logMessage)
        {
            if (Enabled)
            {
                System.Console.WriteLine("DPIAP --> " + logMessage);
            }
        }
    }
}
