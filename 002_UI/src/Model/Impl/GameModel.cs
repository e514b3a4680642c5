/*
 * Root of the client model: it builds the networking stack and every service on top of it, runs
 * startup, and tears it all down. The constructor wires a transport, a JSON-RPC layer and a
 * Communicator, then the catalog, profile, event, localization, asset bundle and tutorial services
 * that use them. Startup needs CreateNewUser or StartSession to mark the server session ready
 * while StartInitialization's coroutine waits for connection, user and session, then loads config,
 * catalog, events, settings, profile and localization in turn and fires OnInitComplete. Battle
 * notifications and CreateBattleRequest share one active battle request. Dispose fires OnRestart
 * and disposes the stack from the top down.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text;
using BestHTTP;
using NorleTia;
using NorleTia.AssetsManager;
using UI.Windows.Match3.Wnd.OpenChest;
using Model.Chest;
using Model.Impl.Battle;
using Model.Impl.Catalog;
using Model.Impl.EventSystemEvents;
using Model.Impl.Events;
using Model.Impl.Networking;
using Model.Impl.News;
using Model.Impl.Notifications;
using Model.Impl.Profile;
using Model.News;
using Model.Profile;
using M3.AI.API.Service;
using Main;
using jsonrpc.v2;
using Networking;
using JetBrains.Annotations;
using Notifications;
using UnityEngine;
using M3.AI.API;
using Object = System.Object;
using Tutorial.Base;
using Tutorial;

namespace Model.Impl
{
    public class GameModel : IGameModel
    {
        /// <summary>
        /// Shared by the transport, the JSON-RPC error adapter and the socket reconnector, and
        /// disposed in Dispose.
        /// </summary>
        private readonly ErrorHandling.ErrorHandler _errorHandler = new ErrorHandling.ErrorHandler();
        private readonly MiniJsonFormatter _formatter = new MiniJsonFormatter();
        /// <summary>
        /// Routes incoming server notifications by method name; OnActiveBattleInfo is registered on
        /// it and OffAll in Dispose removes every handler.
        /// </summary>
        private readonly JsonRpcNotificationsHandler _notifs = new JsonRpcNotificationsHandler();
        private readonly ViewController _viewController;
        private readonly INewsSystem _newsSystem;
        private readonly Configuration _configuration;
        private readonly IUserProfileController _profileController;
        private readonly ILocalizationController _localizationController;
        private readonly OptionsMenuSettings _optionsMenuSettings;

        private M3AiService _m3AiService;
        private readonly AssetBundleManager _assetBundleManager;
        private readonly NotificationEmitterContainer _notificationEmitterContainer;
        private readonly UserSettings _userSettings;

        /// <summary>
        /// Coroutine handles are kept so Dispose can stop any startup step still running.
        /// </summary>
        private Coroutine _initializationCoroutine;
        private Coroutine _createUserCoroutine;
        private Coroutine _startSessionCoroutine;

        private Communicator _communicator;
        private readonly EntitiesCatalog _catalog;
        private ErrorHandling.ErrorLogger _errorLogger;
        /// <summary>
        /// Set by CreateNewUser or StartSession once their request coroutine ends; Initialize waits
        /// on it.
        /// </summary>
        private bool _serverSessionInitialized;

        private JsonRpc _rpc;
        private JsonRpcWebSocketTransport _transport;

        /// <summary>
        /// Holds at most one battle request: created by CreateBattleRequest or the first
        /// battle-info notification, cleared by ClearBattleRequest or Dispose.
        /// </summary>
        private BattleRequest _activeBattleRequest;

        private TutorialSystem<IGameModel> _tutorialSystem = new TutorialSystem<IGameModel>();

        public GameModel([NotNull] GameSettingsInfo settings)
        {
            // HTTP setup runs before any networking object is created.
            BestHTTP.HTTPManager.Setup();

            isInitialized = false;
            _viewController = new ViewController();
            _optionsMenuSettings = settings.optionsMenuSettings;

            if (settings == null)
                throw new ArgumentNullException("settings");

            if (settings.assetBundleManagerSettings == null)
                throw new ArgumentException("Asset manager settings not provided.", "settings");

            // The server host becomes the UserInfo context, so settings.baseUrl must be an
            // absolute URI.
            UserInfo.Context = settings.baseUrl.Host;

            _transport = new JsonRpcWebSocketTransport(settings.serverUri, _errorHandler);
            // The reconnector needs the transport it reconnects, so the transport is created
            // first.
            _errorHandler.socketReconnector =
                new ErrorHandling.SocketReconnector(_transport, settings.serverUri, 3.0);

            var errorHandler = new JsonRpcErrorHandler(_errorHandler);

            _rpc = new JsonRpc(_formatter, _transport, errorHandler, _notifs);
            // Battle info pushed by the server creates or updates the active battle request
            // through OnActiveBattleInfo.
            _notifs.On("client.battle.battleActiveInfo", OnActiveBattleInfo);
            // Every later service receives this Communicator, so it is built before them.
            _communicator = new Communicator(_rpc, _notifs, this);
            _newsSystem = new NewsSystem(_communicator);
            _configuration = new Configuration(this);
            _catalog = new EntitiesCatalog(this);
            _profileController = new UserProfileController(this);
            eventManager = new EventManager(this);
            EventHandlerRegistrator.RegisterHandlers(this);
            
            // The ping service is given the transport here and unregistered from it in Dispose.
            SingletonBehaviour<PingService>.instance.Init(_transport);
            
            // The error logger takes the communicator, so it is created after it.
            _errorLogger = ErrorHandling.ErrorLogger.CreateLogger(
                settings.version, communicator, "errors.json", 5, 60);

            _m3AiService = new M3AiService(_communicator);
            _notificationEmitterContainer = new NotificationEmitterContainer(this);
            _localizationController = new LocalizationController(_profileController, _communicator);
            _assetBundleManager = new AssetBundleManager(
                CoroutineHelper.instance,
                settings.assetBundleManagerSettings);

            _assetBundleManager.Init(_errorHandler.assetBundlesErrorHandlingPolicy);
            _userSettings = new UserSettings(_communicator);
            
            // Scenarios are filled before Initialize hands this model to the tutorial system.
            Tutorial.Scenarios.FillTutorial(_tutorialSystem);
            _tutorialSystem.Initialize(this);
        }
        
        public IUserInfo userInfo
        {
            get { return UserInfo.Info; }
            // Only userId and token are taken from the assigned value; the getter returns
            // UserInfo.Info, which need not be the same object.
            set { UserInfo.Initialize(value.userId, value.token); }
        }

        public OptionsMenuSettings optionsMenuSettings
        {
            get { return _optionsMenuSettings; }
        }

        public IUserProfileController profileController
        {
            get { return _profileController; }
        }

        public ICommunicator communicator
        {
            get { return _communicator; }
        }

        public ICatalog catalog
        {
            get { return _catalog; }
        }

        public Model.Events.IEventManager eventManager { get; private set; }

        public IConfig configuration
        {
            get { return _configuration; }
        }

        public IViewController viewController
        {
            get { return _viewController; }
        }

        public INewsSystem newsSystem
        {
            get { return _newsSystem; }
        }

        public IBattleRequest activeBattleRequest
        {
            get { return _activeBattleRequest; }
        }

        public IAssetBundleManager assetBundleManager
        {
            get { return _assetBundleManager; }
        }

        public ILocalizationController localizationController
        {
            get { return _localizationController; }
        }

        public IUserSettings userSettings
        {
            get { return _userSettings; }
        }

        public TutorialSystem<IGameModel> tutorialSystem
        {
            get { return _tutorialSystem; }
        }

        public bool isInitialized { get; private set; }

        public event Action OnRestart;
        public event Action OnInitComplete;

        public void StartInitialization()
        {
            // isInitialized stays false until the coroutine finishes, so this check only refuses a
            // start after a completed initialization.
            if (isInitialized)
                throw new InvalidOperationException("Already initialized");
            _initializationCoroutine = CoroutineHelper.Start(Initialize());

            NorleTia.Analytics.TrackGameEvent.LogAppOpen();
        }

        private IEnumerator Initialize()
        {
            isInitialized = false;
            // Polled once per frame until connected, the user exists and CreateNewUser or
            // StartSession has ended.
            while (!_communicator.isConnected ||
                   !_communicator.userInfo.isUserCreated ||
                   !_serverSessionInitialized)
            {
                yield return null;
            }

            // A mandatory app update stops startup here: isInitialized stays false and
            // OnInitComplete never fires.
            if (_newsSystem.newsAboutUpdate != null &&
                _newsSystem.newsAboutUpdate.appUpdateType == Model.News.UpdateType.Must)
            {
                yield break;
            }

            // Each load is yielded, so they run one after another in this order.
            yield return _configuration.UpdateConfig();
            yield return _catalog.UpdateCatalog();
            yield return eventManager.UpdateEvents();
            yield return _userSettings.UpdateUserSettings();
            yield return _profileController.Init();
            yield return _localizationController.Init();

            isInitialized = true;
            OnInitComplete.Fire();
            _initializationCoroutine = null;
            // Analytics starts last because it reads the profile loaded by profileController.Init.
            Analytics.InitializeOnce(userInfo.userId.ToString(), Main.Game.GetVersion(), profileController.profile.isTester);
        }

        private void OnActiveBattleInfo(ObjectOrArray parameters)
        {
            Log.Trace("[GM] OnActiveBattleInfo");

            ActiveBattleInfo info = new ActiveBattleInfo(parameters, catalog);

            // A battle-info notification with no request yet creates one; later ones only replace
            // its info, so CreateBattleRequest afterwards throws.
            if (_activeBattleRequest == null)
                _activeBattleRequest = new BattleRequest(communicator, catalog, info, _userSettings);
            else
                _activeBattleRequest.activeBattleInfo = info;

            Funnel.InitializationFunnel.PostBreadcrumb("battle.onBattleInfo");
        }

        public void Dispose()
        {
            Funnel.InitializationFunnel.PostBreadcrumb("init.modelDispose");

            // Asset bundles are unloaded first, while the manager is still intact.
            CleanupAndUnloadAssetBundleManager();

            _errorHandler.Dispose();
            // Handlers are dropped before OnRestart fires, so a battle-info notification arriving
            // during teardown no longer creates a battle request.
            _notifs.OffAll();
            OnRestart.Fire();

            // Startup coroutines are stopped before the communicator they wait on is disposed.
            if (_initializationCoroutine != null)
            {
                CoroutineHelper.Stop(_initializationCoroutine);
                _initializationCoroutine = null;
            }

            if (_createUserCoroutine != null)
            {
                CoroutineHelper.Stop(_createUserCoroutine);
                _createUserCoroutine = null;
            }

            if (_startSessionCoroutine != null)
            {
                CoroutineHelper.Stop(_startSessionCoroutine);
                _startSessionCoroutine = null;
            }

            if (_m3AiService != null)
            {
                _m3AiService.Dispose();
                _m3AiService = null;
            }

            // Disposal runs from the top of the stack down: communicator, then JSON-RPC, then
            // transport.
            if (_communicator != null)
            {
                _communicator.Dispose();
            }

            if (_rpc != null)
            {
                _rpc.Dispose();
            }

            if (_transport != null)
            {
                // The transport is unregistered from the ping service, and the service reset,
                // before the transport is disposed.
                SingletonBehaviour<PingService>.instance.Unregister(_transport);
                SingletonBehaviour<PingService>.instance.Reset();
                _transport.Dispose();
            }

            if (_errorLogger != null)
            {
                _errorLogger.Dispose();
            }

            if (activeBattleRequest != null)
            {
                activeBattleRequest.Dispose();
            }

            if (_tutorialSystem != null)
            {
                _tutorialSystem.Dispose();
            }

            // Notification emitters are restarted rather than disposed, and the readonly services
            // keep their references.
            _notificationEmitterContainer.Restart();

            _tutorialSystem = null;

            _communicator = null;
            _rpc = null;
            _transport = null;
            _errorLogger = null;
            _activeBattleRequest = null;
        }

        private void CleanupAndUnloadAssetBundleManager()
        {
            if (_assetBundleManager == null ||
                _assetBundleManager.allBundles == null)
            {
                return;
            }

            // A bundle still loading is warned about but unloaded anyway.
            foreach (var bundle in _assetBundleManager.allBundles.Values)
            {
                Log.Trace("Unload bundle: {0}", bundle.info.name);
                
                if  (bundle.inProgress)
                {
                    Log.WarningWitoutStack("Bundle unload during load: {0}", bundle.info.name);
                }
                
                var assetBundle = bundle.assetBundle;
                // Unity's bool conversion skips a null or already destroyed bundle; Unload(true)
                // also unloads assets loaded from it.
                if (assetBundle)
                {
                    assetBundle.Unload(true);
                }
            }
        }

        public IBattleRequest CreateBattleRequest()
        {
            // Call ClearBattleRequest first; a request created by OnActiveBattleInfo counts as
            // started too.
            if (activeBattleRequest != null)
                throw new InvalidOperationException("Already started");

            _activeBattleRequest = new BattleRequest(_communicator, catalog, _userSettings);
            return activeBattleRequest;
        }

        public IEnumerator CreateNewUser()
        {
            yield return Platform.WaitForInternetConnection();
            Funnel.InitializationFunnel.PostBreadcrumb("init.createUser");

            String os = Main.Game.GetPlatform();
            String osVersion = SystemInfo.operatingSystem;
            String deviceId = DeviceId.id;
            String deviceModel = SystemInfo.deviceModel;
            String deviceParams = GetDeviceParams();
            String deviceLang = _localizationController.currentLocaleId;
            string installReferrer = AndroidInstallReferrer.referrer;
            var appsflyerId = AppsFlyer.getAppsFlyerId();
            Action<ObjectOrArray> userCreated = OnUserCreated;
            int appVersion = Main.Game.GetVersionInt();


            // refCode repeats installReferrer; the reply arrives as "client.user.create" and is
            // handled by OnUserCreated, with 15.0 passed as the last SendMessage argument.
            var iterator = _communicator.SendMessage(
                "user.create", "client.user.create",
                new {installReferrer, refCode = installReferrer, appVersion, os, osVersion, deviceId, deviceModel, deviceParams, deviceLang, appsflyerId},
                userCreated, null, 15.0);

            _createUserCoroutine = CoroutineHelper.Start(iterator);
            yield return _createUserCoroutine;

            // Set after the request coroutine ends; Initialize still also waits for
            // userInfo.isUserCreated.
            _serverSessionInitialized = true;
        }

        private static void OnUserCreated(ObjectOrArray parameters)
        {
            // The response fills the static UserInfo, whose userId StartSession later reads.
            UserInfo.Initialize(parameters);
            Funnel.InitializationFunnel.SetUserId(UserInfo.userId.ToString());
        }

        public IEnumerator StartSession()
        {
            yield return Platform.WaitForInternetConnection();
            Funnel.InitializationFunnel.PostBreadcrumb("init.startSession");
            // Uses the userId already stored in UserInfo, so UserInfo must already hold a user.
            Funnel.InitializationFunnel.SetUserId(UserInfo.userId.ToString());

            int appVersion = Main.Game.GetVersionInt();
            string os = Main.Game.GetPlatform();
            string osVersion = SystemInfo.operatingSystem;
            string deviceId = DeviceId.id;
            string deviceModel = SystemInfo.deviceModel;
            string deviceParams = GetDeviceParams();
            String deviceLang = _localizationController.currentLocaleId;

            // Sends the same device fields as user creation except the referrer and AppsFlyer id,
            // with no response handler.
            var iterator = _communicator.SendMessage(
                "session.start",
                new {appVersion, os, osVersion, deviceId, deviceModel, deviceParams, deviceLang},
                15.0);

            _startSessionCoroutine = CoroutineHelper.Start(iterator);
            yield return _startSessionCoroutine;

            _serverSessionInitialized = true;
        }

        public void ApplicationQuitting()
        {
            Log.Trace("ApplicationQuitting");
            // The transport is null after Dispose, hence the check.
            if (_transport != null)
                _transport.OnApplicationQuitting();
        }

        public void ClearBattleRequest()
        {
            // Disposes and forgets the current request so CreateBattleRequest can start a new one.
            if (activeBattleRequest != null)
                activeBattleRequest.Dispose();
            _activeBattleRequest = null;
        }

        public void ApplicationResumed()
        {
            Log.Trace("ApplicationResumed");
            _errorHandler.OnApplicationResumed();
        }

        public void PingTimedout()
        {
            Funnel.InitializationFunnel.PostBreadcrumb("init.pingTimeout");
            Log.Trace("PingTimedout");
            _errorHandler.OnPingTimedout();
        }

        public void DisconnectFromServer()
        {
            Log.Trace("DisconnectFromServer");
            // Unlike ApplicationQuitting this has no null check, so it must not be called after
            // Dispose.
            _transport.Disconnect();
        }

        public void RestartWithError(string error)
        {
            _errorHandler.RestartWithError(error);
        }

        public void PendMatch3TaskForSolve(ITask task, IResultConsumer result)
        {
            // Tasks go to the AI service, which Dispose disposes and sets to null.
            _m3AiService.PendTask(task, result);
        }

        public void SetAllowanceForSilentReconnect(bool silentReconnectIsAllowed)
        {
            _errorHandler.socketReconnector.isAllowedForReconnect = silentReconnectIsAllowed;
        }

        private static String GetDeviceParams()
        {
            // Output is one "name value" pair per line, e.g. "processorCount 8"; the last pair,
            // internet reachability, has no trailing newline.
            StringBuilder sb = new StringBuilder();
            sb.Append("deviceModel ");
            sb.Append(SystemInfo.deviceModel);
            sb.AppendLine();
            sb.Append("deviceName ");
            sb.Append(SystemInfo.deviceName);
            sb.AppendLine();
            sb.Append("deviceType ");
            sb.Append(SystemInfo.deviceType);
            sb.AppendLine();

            sb.Append("graphicsDeviceName ");
            sb.Append(SystemInfo.graphicsDeviceName);
            sb.AppendLine();
            sb.Append("graphicsDeviceVendor ");
            sb.Append(SystemInfo.graphicsDeviceVendor);
            sb.AppendLine();
            sb.Append("graphicsDeviceVersion ");
            sb.Append(SystemInfo.graphicsDeviceVersion);
            sb.AppendLine();
            sb.Append("graphicsMemorySize ");
            sb.Append(SystemInfo.graphicsMemorySize);
            sb.AppendLine();

            sb.Append("operatingSystem ");
            sb.Append(SystemInfo.operatingSystem);
            sb.AppendLine();
            sb.Append("platform ");
            sb.Append(Application.platform);
            sb.AppendLine();
            sb.Append("unityVersion ");
            sb.Append(Application.unityVersion);
            sb.AppendLine();

            sb.Append("graphicsShaderLevel ");
            sb.Append(SystemInfo.graphicsShaderLevel);
            sb.AppendLine();
            sb.Append("maxTextureSize ");
            sb.Append(SystemInfo.maxTextureSize);
            sb.AppendLine();
            sb.Append("npotSupport ");
            // Written as True for any NPOT support level other than None.
            sb.Append(SystemInfo.npotSupport != NPOTSupport.None);
            sb.AppendLine();
            sb.Append("processorCount ");
            sb.Append(SystemInfo.processorCount);
            sb.AppendLine();
            sb.Append("processorType ");
            sb.Append(SystemInfo.processorType);
            sb.AppendLine();
            sb.Append("supportedRenderTargetCount ");
            sb.Append(SystemInfo.supportedRenderTargetCount);
            sb.AppendLine();
            sb.Append("supports3DTextures ");
            sb.Append(SystemInfo.supports3DTextures);
            sb.AppendLine();
            sb.Append("systemMemorySize ");
            sb.Append(SystemInfo.systemMemorySize);
            sb.AppendLine();

            sb.Append("InternetReachability ");
            sb.Append(Application.internetReachability);
            
            return sb.ToString();
        }
    }
}
