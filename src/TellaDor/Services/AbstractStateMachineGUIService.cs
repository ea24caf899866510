/*
 * Builds the HUD for a Unity scene and drives its screens and popups. GlobalInitialization runs
 * PreInitialization and then Initialize. PreInitialization loads the HUD position and monitor
 * settings, reads the GUI manager XML into screen, popup and animation registries, lets the
 * subclass configure its state machine, and waits for the camera service before creating one
 * HUDMonitor per configured position. Initialize fills a cache that maps HUD element types to
 * prefabs, and a coroutine reports success once that cache is ready. After that, ChangeScreen and
 * the ShowPopup overloads share m_currentScreen, currentScreenData, m_signalCallback, popupStack
 * and currentPopup, and they place their panels into the Monitors list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using DG.Tweening;
using Rewired;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.HUD;
using TellaDor.SimulatorModes;
using TellaDor.Tools;
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace TellaDor.Services
{
	/// <inheritdoc cref="MonoBehaviour, IGUIService" />
	public abstract class AbstractStateMachineGUIService : MonoBehaviour, IGUIService
	{
		/// <summary>
		///     List of monitors that viewport HUD info.
		/// </summary>
		protected List<HUDMonitor> Monitors = new List<HUDMonitor>();
		/// <summary>
		/// Loaded in ParseMonitorsConfig; its monitors are copied into monitorsConfiguration, keyed
		/// by id.
		/// </summary>
		private HMonitorContainer monitorDB;

		/// <summary>
		/// Only a default: PreInitialization overwrites it with the number of configured HUD
		/// positions.
		/// </summary>
		protected int m_numMonitors = 4;

		#region Properties

		[HideInInspector]
		public Sprite m_ApplicationLogo;

		#region Injections

		[Inject]
		protected IEventHUB _eventHUB;

		[Inject]
		protected IConfiguration configuration;

		[Inject]
		protected DiContainer _container;

		[Inject]
		protected IBundleService _bundleService;

		[Inject]
		protected IInputService input;

		[Inject]
		protected IGlobalCameraService globalCameraService;

		[Inject]
		protected VR.IGlobalVRService globalVrService;

		[Inject]
		protected ILocalizationService localization;
		[Inject]
		protected ISimulatorModes simulatorMode;

		[Inject]
		protected IContextService contextService;

		[Inject]
		protected Services.WorkFlow.IWorkflowService _workflowService;

		[Inject(Id = "typeHudElements")]
		protected List<Param> _typeHudElementMap;

		/// <summary>
		/// Input action id bound in OnInputReady and unbound in OnDisable; pressing it opens the
		/// monitor settings popup.
		/// </summary>
		private const int actionMonitorSettings = 151;

		/// <summary>
		/// Set in PreInitialization; its hudPositions count sets numMonitors and the canvas
		/// reference width in AddCanvasComponents.
		/// </summary>
		private HudScreenConfiguration _hudScreenConfiguration;


		#endregion

		/// <summary>
		///     Removes the namespace from IGUIService.
		/// </summary>
		protected static string logTag = StringUtils.RemoveNamespaceFromClassName(typeof (IGUIService).ToString());
		/// <summary>
		/// Created in InitGUISpriteAtlas and asked by GetSpriteAtlas only when spriteAtlasRegistry
		/// has no usable atlas for a key.
		/// </summary>
		protected SMKSpriteAtlasManager smkSpriteAtlas;

		/// <summary>
		/// When set through SubscribeSceneGUI, its container replaces the injected one for every
		/// instantiation and injection made through Container.
		/// </summary>
		private ISceneGUIService sceneGUI;

		#region Caching

		/// <summary>
		/// Set to true only at the end of BundleServiceOnLoad; WaitUntilHudElementCacheIsReady
		/// polls it.
		/// </summary>
		private bool HUDElementsCacheReady;
		/// <summary>
		/// Type name to prefab, filled by BundleServiceOnLoad and read by CreateHUDElement.
		/// </summary>
		private Dictionary<string, UnityEngine.Object> _TypeHudElementsCache;
		/// <summary>
		/// Descriptor prefix (the text before the first dot) to the list of type names that share
		/// that prefab.
		/// </summary>
		private Dictionary<string, List<string>> _PrefabNameToType;
		private Dictionary<string, string> _DescriptorToComponent;

		/// <summary>
		/// Falls back to the injected container while no scene GUI service has been subscribed.
		/// </summary>
		private DiContainer Container => !ObjectUtil.IsNotNull(sceneGUI) ? _container : sceneGUI.Container;

		protected bool _IsServiceReady;

		/// <summary>
		/// Later CreatePrefab, CreateHUDElement and CalculateMonitors calls go through this
		/// service's container instead of the injected one.
		/// </summary>
		public void SubscribeSceneGUI(ISceneGUIService sceneGuiService)
		{
			sceneGUI = sceneGuiService;
		}

		public IConfiguration Configuration => configuration;

		public IEventHUB EventHUB => _eventHUB;

		public string ServiceName => GetType().ToString();

		public IBundleService BundleService => _bundleService;

		public bool IsVRActive => globalVrService.IsVR();

		public Dictionary<string, UnityEngine.Object> TypeHudElementsCache
		{
			get { return _TypeHudElementsCache; }
			private set { _TypeHudElementsCache = value; }
		}

		public Dictionary<string, string> DescriptorToComponent
		{
			get { return _DescriptorToComponent; }
			private set { _DescriptorToComponent = value; }
		}

		public bool IsServiceReady => _IsServiceReady;

		#endregion

		#endregion

		public abstract event ServiceReady OnServiceReady;
		public abstract event ServiceInitializationFailed OnServiceFailed;

		/// <summary>
		/// Called from PreInitialization after the screen and popup registries are built, so
		/// implementations can look up screens by id.
		/// </summary>
		public abstract void ConfigureStateMachine();
		public abstract ProxyScreen GetInitialScreenState();
		public abstract ProxyScreen GetNullScreenState();
		public abstract void HideAllScreens();

		public abstract GameObject GetUIRoot();

		public int numMonitors
		{
			get { return m_numMonitors; }
			set { m_numMonitors = value; }
		}

		/// <summary>
		/// Has no effect on an empty list, which is the case until CalculateMonitors has run.
		/// </summary>
		public void EnableMonitors(bool enable)
		{
			foreach (HUDMonitor m in Monitors)
			{
				m.gameObject.SetActive(enable);
			}
		}

		public List<HUDMonitor> GetMonitors => Monitors;

		protected HUDMonitor m_MainMonitor;
		protected ProxyScreen m_currentScreen;
		public Camera HUDMainCamera;
		public GameObject multiDisplayMonitor;
		public GameObject monoDisplayMonitor;
		public bool isTM;

		/// <summary>
		/// First entry of the current proxy's screens; null while no screen has been shown.
		/// </summary>
		public IHScreen CurrentScreen => m_currentScreen?.screens[0];

		protected Dictionary<string, ProxyScreen> screenRegistry;
		protected Dictionary<string, SpriteAtlas> spriteAtlasRegistry;
		protected Dictionary<string, ProxyPopup> popupRegistry;
		protected Dictionary<string, IAnimDefinition> animDefinitions;
		protected Dictionary<string, HMonitor> monitorsConfiguration;
		protected Dictionary<string, string> m_defaultParameters;

		protected object currentScreenData;
		protected bool enableMouse;

		protected ProxyPopup currentPopup;
		/// <summary>
		/// The top of the stack is the front-most popup; the capacity of 3 is only initial, not a
		/// limit.
		/// </summary>
		protected Stack<ProxyPopup> popupStack;
		/// <summary>
		/// Callback of the current screen. It gets the id of the next requested screen, and
		/// returning false keeps the current screen.
		/// </summary>
		protected Func<string, bool> m_signalCallback;

		public Dictionary<string, string> DefaultParameters
		{
			get { return m_defaultParameters; }
			set { m_defaultParameters = value; }
		}

		public Func<string, bool> CurrentScreenCallback => m_signalCallback;

		#region IGUIService interface

		/// <summary>
		/// Returns null when the prefab's AbstractHScreen is marked as a VR screen and VR is not
		/// active; the instance is destroyed first. Prefabs without an AbstractHScreen are returned
		/// unchanged.
		/// </summary>
		public GameObject CreateScreen(string prefabName)
		{
			bool isVR = globalVrService.IsVR();
			GameObject instance = CreatePrefab(prefabName);
			AbstractHScreen screenScript = instance.GetComponent<AbstractHScreen>();
			if (screenScript != null)
			{
				if (screenScript.IsVRScreen && !isVR)
				{
					Destroy(instance);
					instance = null;
				}
			}
			return instance;
		}

		public GameObject CreatePrefab(string prefabName)
		{
			return Container.InstantiatePrefabResource(prefabName);
		}
		
		/// <summary>
		/// Needs the cache built by Initialize. An unknown type throws SMKException. The instance
		/// is added as a child of parent and then injected so its injected fields resolve. The
		/// result is null if the prefab has no HWidget.
		/// </summary>
		public virtual HWidget CreateHUDElement(string type, GameObject parent)
		{
			UnityEngine.Object resource;

			if (!TypeHudElementsCache.TryGetValue(type, out resource))
			{
				string stringError = "Type [" + type + "] doesn't exists in definition map file";
				throw new SMKException((int) CommonErrorCodes.NullField, 1, stringError);
			}

			GameObject prefab = (UnityEngine.GameObject) resource;

			GameObject element = HUDTools.AddChild(parent, prefab);
			Container.InjectGameObject(element);

			return element.GetComponent<HWidget>();
		}

		/// <summary>
		/// Destroys every child of parent, not a single element.
		/// </summary>
		public void DestroyHUDElement(GameObject parent)
		{
			HUDTools.DestroyChildren(parent.transform);
		}

		#endregion

		#region Methods

		/// <summary>
		/// Runs directly with null when the camera service is already ready, or as its
		/// OnServiceReady handler; only the handler case unsubscribes. With a single display, the
		/// canvas is added to this object before the monitors are built.
		/// </summary>
		private void FinishInitialization(IService service)
		{
			if (ObjectUtil.IsNotNull(service))
			{
				globalCameraService.OnServiceReady -= FinishInitialization;
			}

			if (!globalCameraService.IsMultiDisplay)
			{
				AddCanvasComponents();
			}

			CalculateMonitors();
		}

		private void AddCanvasComponents()
		{
			Canvas canvas = gameObject.AddComponent<Canvas>();
			canvas.renderMode = RenderMode.ScreenSpaceOverlay;
			if (isTM)
			{
				canvas.sortingOrder = 100;
			}

			GraphicRaycaster graphicRaycaster = gameObject.AddComponent<GraphicRaycaster>();
			graphicRaycaster.ignoreReversedGraphics = true;
			graphicRaycaster.blockingObjects = GraphicRaycaster.BlockingObjects.None;
			CanvasScalerExt canvasScaler = gameObject.AddComponent<CanvasScalerExt>();
			canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			// The reference width grows with the monitor count: three HUD positions give
			// 5760x1080, and a match of 0.5 weighs width and height equally.
			canvasScaler.referenceResolution = new Vector2(_hudScreenConfiguration.hudPositions.Count * 1920, 1080);
			canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
			canvasScaler.matchWidthOrHeight = 0.5f;
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself, then binds the monitor settings action.
		/// </summary>
		private void OnInputReady(IService service)
		{
			input.OnServiceReady -= OnInputReady;
			input.SubscribeButtonPressed(SetMonitorSettings, actionMonitorSettings);
		}

		public virtual void GlobalInitialization()
		{
			PreInitialization();
			Initialize(InitializationCallback);
		}

		/// <summary>
		/// Order matters: numMonitors must come from the HUD configuration before
		/// ParseMonitorsConfig passes it on, and ConfigureStateMachine runs only after the
		/// registries exist.
		/// </summary>
		protected void PreInitialization()
		{
			_hudScreenConfiguration = GetConfiguration();
			numMonitors = _hudScreenConfiguration.hudPositions.Count;

			ParseMonitorsConfig();
			ParseGUIManagerConfig(configuration.GetValue("Product_GUIManagerConfig"));
			InitGUISpriteAtlas();
			popupStack = new Stack<ProxyPopup>(3);
			ConfigureStateMachine();
			input.OnServiceReady += OnInputReady;
			// Monitors are created now if the camera service is ready; otherwise this waits for
			// its ready event.
			if (globalCameraService.IsServiceReady)
			{
				FinishInitialization(null);
			}
			else
			{
				globalCameraService.OnServiceReady += FinishInitialization;
			}

			_workflowService.OnLoadSimulation += OnLoadSimulation;
			_workflowService.OnEndSimulation += OnEndSimulation;
		}

		/// <summary>
		/// If caching throws, the callback gets a failure, but the coroutine still starts. It
		/// reports success only once HUDElementsCacheReady is set, and the cache throws before
		/// setting it.
		/// </summary>
		public virtual void Initialize(Action<bool, int, int, string> callback)
		{
			try
			{
				//Start Cache load
				CacheTypeHudElements();
			}
			catch(Exception e)
			{ 
				callback(false, (int) CommonErrorCodes.NullField, (int) NullFieldErrorCodes.UndefinedFile, e.Message);
			}
			StartCoroutine(WaitUntilHudElementCacheIsReady(callback));
		}

		/// <summary>
		/// The service counts as ready only when the callback reports success.
		/// </summary>
		protected virtual void InitializationCallback(bool result, int groupError, int errorCode, string resultMessage)
		{
			_IsServiceReady = result;
		}

		private IEnumerator WaitUntilHudElementCacheIsReady(Action<bool, int, int, string> callback)
		{
			// Polls every 0.1 seconds, so success is reported up to about 0.1 s after the cache is
			// filled.
			WaitForSeconds refreshWait = new WaitForSeconds(0.1f);

			while (!HUDElementsCacheReady)
			{
				yield return refreshWait;
			}
			callback(true, 0, 0, "Service Ready");
		}

		/// <summary>
		/// Chooses the VR or non-VR configuration key, then loads that path from Resources. Called
		/// both in PreInitialization and in CalculateMonitors.
		/// </summary>
		private HudScreenConfiguration GetConfiguration()
		{
			string hudScreenConfigurationPath;
			if (globalVrService.IsVR())
			{
				configuration.TryGetValue("Product_Hud_Position_Configuration_VR", out hudScreenConfigurationPath);
			}
			else
			{
				configuration.TryGetValue("Product_Hud_Position_Configuration", out hudScreenConfigurationPath);
			}

			return Resources.Load<HudScreenConfiguration>(hudScreenConfigurationPath);
		}

		#region Events management

		/// <summary>
		///     Load a new screen and if is inside an XML frame load it to.
		/// </summary>
		/// <param name="trigger"> Trigger witch change the screen.</param>
		/// <inheritdoc cref="IGUIService.ChangeScreen" />
		public virtual void ChangeScreen(string trigger)
		{
			ChangeScreen(trigger, null, null);
		}

		/// <summary>
		///     Can resolve parameter screens and change state machine state.
		/// </summary>
		/// <param name="trigger"> Trigger witch change the screen.</param>
		/// <inheritdoc cref="IGUIService.ChangeScreen" />
		public virtual void ChangeScreen(string trigger, object screenData)
		{
			ChangeScreen(trigger, screenData, null);
		}

		/// <summary>
		///     Can resolve parameter screens and change state machine state.
		/// </summary>
		/// <param name="screenNameID"> Trigger witch change the screen.</param>
		/// <param name="screenData">Screen data from previous screen.</param>
		/// <inheritdoc cref="IGUIService.ChangeScreen" />
		public virtual void ChangeScreen(string screenNameID, object screenData, Func<string, bool> signalCallback)
		{
			// The outgoing screen's callback can veto the change. On a veto, the new callback and
			// data are dropped and the current screen stays.
			bool result = true;
			if (m_signalCallback != null)
			{
				result = m_signalCallback(screenNameID);
			}

			if (result)
			{
				m_signalCallback = signalCallback;
				currentScreenData = screenData;
				ResolveScreenChange(screenNameID);
			}
		}

		/// <summary>
		///     Executes de change screen process.
		/// </summary>
		/// <param name="screen"></param>
		protected virtual void ResolveScreenChange(string screen)
		{
			// An unknown id throws KeyNotFoundException from the registry indexer.
			ProxyScreen beforeScreen = m_currentScreen;
			ProxyScreen afterScreen = screenRegistry[screen];

			// Requesting the screen that is already current only shows it again with the new data;
			// it is not repositioned.
			if (!ReferenceEquals(beforeScreen, afterScreen))
			{
				if (beforeScreen != null)
				{
					// Keys are collected and removed after the loop because a Dictionary cannot be
					// changed while it is being enumerated. Entries marked StaticScreen survive
					// the change.
					List<string> delete = new List<string>();
					beforeScreen.HideScreen();
					foreach (KeyValuePair<string, AbstractHScreen> entry in beforeScreen.m_screens)
					{
						if (entry.Value != null && !entry.Value.StaticScreen)
						{
							GameObject go = entry.Value.gameObject;
							go.SetActive(false);
							Destroy(go);
							delete.Add(entry.Key);
						}
					}
					foreach (string name in delete)
					{
						beforeScreen.m_screens.Remove(name);
					}
					delete.Clear();
					delete = null;
				}
				// The new screen is shown with the stored data and placed into the monitors, and
				// the backgrounds follow its setting.
				m_currentScreen = afterScreen;
				afterScreen.ShowScreen(currentScreenData);
				afterScreen.Positionate(Monitors);
				SetMonitorBackgrounds(afterScreen.MustShowMonitorBackground());
			}
			else
			{
				beforeScreen.ShowScreen(currentScreenData);
				SetMonitorBackgrounds(beforeScreen.MustShowMonitorBackground());
			}
		}

		/// <summary>
		/// Uses the same veto as ChangeScreen but leaves m_currentScreen unchanged, so the created
		/// screen is shown alongside the current one.
		/// </summary>
		public virtual void CreateStaticScreen(string screenNameID, object screenData, Func<string, bool> signalCallback)
		{
			bool result = true;
			if (m_signalCallback != null)
			{
				result = m_signalCallback(screenNameID);
			}

			if (result)
			{
				m_signalCallback = signalCallback;
				currentScreenData = screenData;
				ResolveScreenCreate(screenNameID);
			}
		}

		protected virtual void ResolveScreenCreate(string screen)
		{
			ProxyScreen screenToCreate = screenRegistry[screen];
			screenToCreate.ShowScreen(currentScreenData);
			screenToCreate.Positionate(Monitors);
		}

		/// <summary>
		/// Unlike a screen change, this destroys every sub-screen, static ones included. An unknown
		/// id throws from the indexer before the null check.
		/// </summary>
		public virtual void DestroyStaticScreen(string screenNameID)
		{
			ProxyScreen screenToDelete = screenRegistry[screenNameID];
			if (screenToDelete != null)
			{
				List<string> delete = new List<string>();
				screenToDelete.HideScreen();
				foreach (KeyValuePair<string, AbstractHScreen> entry in screenToDelete.m_screens)
				{
					if (entry.Value != null)
					{
						GameObject go = entry.Value.gameObject;
						go.SetActive(false);
						Destroy(go);
						delete.Add(entry.Key);
					}
				}
				foreach (string name in delete)
				{
					screenToDelete.m_screens.Remove(name);
				}
				delete.Clear();
				delete = null;
			}
		}

		/// <inheritdoc cref="IGUIService.CloseAllPopups" />
		public virtual void CloseAllPopups()
		{
			_CloseAllPopups();
			CurrentScreen?.GoFront();
		}

		/// <summary>
		/// The do-while pops at least once. Pop on an empty stack throws InvalidOperationException,
		/// which is caught, and the loop then ends because Count is 0. Errors from Close are also
		/// caught, so closing continues.
		/// </summary>
		private void _CloseAllPopups()
		{
			do
			{
				try
				{
					currentPopup = popupStack.Pop();
					currentPopup?.Close();
				}
				catch (Exception)
				{
				}
			} while (popupStack.Count > 0);
		}

		/// <inheritdoc cref="IGUIService.CloseLastPopup" />
		public virtual void CloseLastPopup()
		{
			_CloseLastPopup();
			if (popupStack.Count == 0)
			{
				CurrentScreen?.GoFront();
			}
		}

		/// <summary>
		/// After closing the top popup, the one below is raised and its first selected object gets
		/// input focus.
		/// </summary>
		private void _CloseLastPopup()
		{
			if (popupStack.Count == 0)
			{
				return;
			}
			currentPopup = popupStack.Pop();
			currentPopup?.Close();
			if (popupStack.Count > 0)
			{
				currentPopup = popupStack.Peek();
				currentPopup.GoFront();
				EventSystem.current.SetSelectedGameObject(currentPopup.firtSelectedObject);
			}
		}

		/// <summary>
		/// Every popup signal closes all popups, whatever the trigger.
		/// </summary>
		public virtual void EvaluatePopupSignal(string trigger)
		{
			CloseAllPopups();
		}

		#endregion

		/// <summary>
		/// Message calls go to the current screen and are ignored when there is none.
		/// </summary>
		public virtual void ShowMessage(IHUDMessage message)
		{
			m_currentScreen?.ShowMessage(message);
		}

		public virtual void ShowMessage(string message)
		{
			m_currentScreen?.ShowMessage(message);
		}

		public void ShowMessage()
		{
			m_currentScreen?.ShowMessage();
		}

		public void HideMessage()
		{
			m_currentScreen?.HideMessage();
		}

		public void HideMessage(IHUDMessage message)
		{
			m_currentScreen?.HideMessage(message);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data)
		{
			return ShowPopup(data, GetDefaultPopupPrefabKey(), null);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data, String prefabKey)
		{
			return ShowPopup(data, prefabKey, null);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data, Func<string, bool> signalCallback)
		{
			return ShowPopup(data,
				GetDefaultPopupPrefabKey(),
				signalCallback);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data, POPUP_CLOSE_MODE closeStackedPopups)
		{
			return ShowPopup(data, GetDefaultPopupPrefabKey(), null, closeStackedPopups);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data,
			string prefabKey,
			POPUP_CLOSE_MODE closeStackedPopups)
		{
			return ShowPopup(data, prefabKey, null, closeStackedPopups);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data,
			Func<string, bool> signalCallback,
			POPUP_CLOSE_MODE closeStackedPopups)
		{
			return ShowPopup(data,
				GetDefaultPopupPrefabKey(),
				signalCallback,
				closeStackedPopups);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data,
			string prefabKey,
			Func<string, bool> signalCallback)
		{
			return ShowPopup(data, prefabKey, signalCallback, POPUP_CLOSE_MODE.NONE);
		}

		/// <inheritdoc cref="IGUIService.ShowPopup" />
		public virtual IPopupPanel ShowPopup(IPopupData data,
			string prefabKey,
			Func<string, bool> signalCallback,
			POPUP_CLOSE_MODE closeStackedPopups)
		{
			// An unknown key throws KeyNotFoundException.
			ProxyPopup proxyPopup = popupRegistry[prefabKey];
			if (proxyPopup != null)
			{
				// The main monitor is used unless data.defaultMonitor is false. For example,
				// defaultMonitor false with numMonitorContainer 1 targets monitor 1.
				int monitorIndex = GetMonitorIndex(m_MainMonitor);
				if (!data.defaultMonitor)
				{
					monitorIndex = data.numMonitorContainer;
				}

				if (CurrentScreen != null)
				{
					if (data.hideScreenOnShow)
					{
						CurrentScreen.GoBack();
					}
				}

				// NONE only sends the previous popup back and keeps it on the stack, LAST closes
				// it first, and any other mode closes the whole stack.
				if (closeStackedPopups == POPUP_CLOSE_MODE.NONE)
				{
					if (currentPopup != null)
					{
						currentPopup.GoBack();
					}
				}
				else
				{
					if (closeStackedPopups == POPUP_CLOSE_MODE.LAST)
					{
						_CloseLastPopup();
					}
					else
					{
						_CloseAllPopups();
					}
				}

				popupStack.Push(proxyPopup);

				IPopupPanel popup = proxyPopup.popupPanel;
				// Popups marked ShowInVR are not parented into a monitor panel.
				if (!data.ShowInVR)
				{
					PositionateInMonitor(((MonoBehaviour) popup).transform, monitorIndex, Monitors);
				}

				proxyPopup.Show(data, signalCallback);
				EventSystem.current.SetSelectedGameObject(proxyPopup.firtSelectedObject);
				proxyPopup.GoFront();
				currentPopup = proxyPopup;
			}
			// Unity's Destroy defers removal until the end of the frame, so Show can still read
			// the data here. Callers should not keep using it.
			Destroy(data as ScriptableObject);
			return proxyPopup.popupPanel;
		}

		public virtual IPopupPanel ShowConfigurationNoAvailablePopup()
		{
			PopUpData data = ScriptableObject.CreateInstance<PopUpData>();
			data.title = "hud_not_available_title";
			data.message = "hud_not_available";
			data.closeAt = 5f;
			data.hideScreenOnShow = false;
			data.autoClose = true;
			// Replaces the top popup (LAST) with a small auto-closing popup, using a closeAt of 5
			// and leaving the screen visible.
			return ShowPopup(data, "DefaultBlockSmallPopupPrefab",
				POPUP_CLOSE_MODE.LAST);
		}

		public abstract string GetDefaultPopupPrefabKey();

		public abstract string GetNullScreenName();

		/// <summary>
		/// A cached non-null atlas is returned without using onAtlasReady. On a miss, the manager's
		/// result is stored even if it is null, and a null entry is requested again on the next
		/// call.
		/// </summary>
		public SpriteAtlas GetSpriteAtlas(string keyName, Action<UnityEngine.Object> onAtlasReady)
		{
			if (spriteAtlasRegistry.ContainsKey(keyName) && spriteAtlasRegistry[keyName] != null)
			{
				return spriteAtlasRegistry[keyName];
			}

			spriteAtlasRegistry[keyName] = smkSpriteAtlas.GetSpriteAtlas(keyName, onAtlasReady);
			return spriteAtlasRegistry[keyName];
		}

		public IAnimDefinition GetAnimationDefinition(string name)
		{
			if (animDefinitions.ContainsKey(name))
			{
				return animDefinitions[name];
			}

			return null;
		}

		public HMonitor GetMonitorsConfiguration(string id)
		{
			if (monitorsConfiguration.ContainsKey(id))
			{
				return monitorsConfiguration[id];
			}

			return null;
		}

		/// <summary>
		/// Indexes by list position, which matches HUDMonitor.Id because CalculateMonitors assigns
		/// Id from the loop index.
		/// </summary>
		public HUDMonitor GetMonitor(int id)
		{
			return Monitors[id];
		}

		#endregion

		#region Data/Signals

		public void EnableMouse(bool active)
		{
		}

		public abstract void NotifyEventMessage(IGUIServiceMessage guiMessage);

		#endregion

		/// <summary>
		/// Only the workflow events are released here; the input binding is removed in OnDisable.
		/// </summary>
		public virtual void Dispose()
		{
			_workflowService.OnLoadSimulation -= OnLoadSimulation;
			_workflowService.OnEndSimulation -= OnEndSimulation;
		}

		#region MonoBehaviour methods

		/// <summary>
		/// Gives GetAnimationDefinition an empty dictionary when there is no GUI manager config;
		/// ParseGUIManagerConfig replaces it.
		/// </summary>
		protected void Awake()
		{
			animDefinitions = new Dictionary<string, IAnimDefinition>();
		}

		#endregion

		#region MonitorConfiguration

		private void SetMonitorSettings(InputEventData inputEventData)
		{
			MonitorSettingsPopupData data = ScriptableObject.CreateInstance<MonitorSettingsPopupData>();
			data.title = "Monitor settings";
			data.hideScreenOnShow = false;
			// With defaultMonitor true, ShowPopup ignores the numMonitorContainer of -1 and uses
			// the main monitor.
			data.defaultMonitor = true;
			data.numMonitorContainer = -1;
			data.autoClose = false;
			data.buttons = 3;
			ShowPopup(data, "MonitorSettingsPrefab",
				POPUP_CLOSE_MODE.LAST);
		}

		#endregion

		#region Utils

		/// <summary>
		/// Returns the matching monitor's Id, or 0 when no monitor matches, for example while
		/// m_MainMonitor is null.
		/// </summary>
		protected int GetMonitorIndex(HUDMonitor monitor)
		{
			foreach (HUDMonitor m in Monitors)
			{
				if (m == monitor)
				{
					return m.Id;
				}
			}
			return 0;
		}

		#endregion

		#region Cache

		/// <summary>
		/// Several type names may map to the same file, and a descriptor like "Name.suffix" is
		/// grouped under the part before the first dot; duplicate types are only processed
		/// once.
		/// </summary>
		protected void CacheTypeHudElements()
		{
			// Get prefab files names.
			string[] arrayPrefabName = _typeHudElementMap.Select(item => item.value).Distinct().ToArray();

			_PrefabNameToType = new Dictionary<string, List<string>>(_typeHudElementMap.Count);
			for (int i = 0; i < _typeHudElementMap.Count; i++)
			{
				// A type key already in any list is skipped, so its first mapping wins. The scan
				// covers every list for each entry.
				if (!_PrefabNameToType.Values.Any(list => list.Contains(_typeHudElementMap[i].key)))
				{
					string descriptor = _typeHudElementMap[i].value;
					// Only the first dot counts: "Gauge.alt.x" groups under "Gauge".
					int x = descriptor.IndexOf('.');
					string pureDescriptor = null;
					if (x >= 0)
					{
						pureDescriptor = descriptor.Substring(0, x);
					}
					else
					{
						pureDescriptor = descriptor;
					}

					// The current elements shares a file with other,so they are gathered together.
					if (_PrefabNameToType.ContainsKey(pureDescriptor))
					{
						_PrefabNameToType[pureDescriptor].Add(_typeHudElementMap[i].key);
					}
					else
					{
						// New prefab and possibly new element.
						var classList = new List<string>(3);
						classList.Add(_typeHudElementMap[i].key);
						_PrefabNameToType.Add(pureDescriptor, classList);
					}
				}
			}

			//Assets are shared and are not new. But their class needs to be cached
			BundleServiceOnLoad(arrayPrefabName);
		}

		/// <summary>
		/// Runs synchronously. Each distinct descriptor path is loaded from Resources, and the
		/// loaded asset's name must be a key in _PrefabNameToType. A failed load or an unmatched
		/// name throws, so the ready flag is never set.
		/// </summary>
		private void BundleServiceOnLoad(string[] prefabsNames)
		{
			//need to create dictionary for HUD and Screen elements
			TypeHudElementsCache = new Dictionary<string, UnityEngine.Object>(prefabsNames.Length);
			for (int i = 0; i < prefabsNames.Length; i++)
			{
				UnityEngine.Object currentPrefab = Resources.Load<UnityEngine.Object>(prefabsNames[i]);

				//This get the lists of clases that share the cached file we are processing
				List<string> currentClassList = _PrefabNameToType[currentPrefab.name];

				//We go through the list of classes
				for (int j = 0; j < currentClassList.Count; j++)
				{
					string fullClassName = currentClassList[j];
					// Assigned by indexer, so a later prefab with the same asset name overwrites
					// the mapping for the shared types.
					TypeHudElementsCache[fullClassName] = currentPrefab;
					Debug.Log(string.Format("GameObject {0} mapped to {1}", currentPrefab.name,
						StringUtils.RemoveNamespaceFromClassName(fullClassName)));
				}
			}

			HUDElementsCacheReady = true;
		}

		#endregion

		#region Monitors & Cameras

		/// <summary>
		///     Parse gui manager configuration file.
		/// </summary>
		/// <param name="file">File path.</param>
		protected void ParseGUIManagerConfig(string file)
		{
			// A null or empty path returns early and leaves the screen and popup registries unset.
			if (string.IsNullOrEmpty(file))
			{
				return;
			}
			TextAsset tAsset = Resources.Load<TextAsset>(file);

			animDefinitions = new Dictionary<string, IAnimDefinition>();
			XmlDocument guiManagerConfig = new XmlDocument();
			// With a null resolver, no external DTDs or entities are fetched while loading.
			guiManagerConfig.XmlResolver = null;
			guiManagerConfig.LoadXml(tAsset.text);
			XmlNodeList screens = guiManagerConfig.SelectNodes("/guimanager/commonscreens/screen");
			// Common screens are always loaded, plus either the VR list or the normal list. A
			// duplicate id across the two lists throws ArgumentException from Add.
			XmlNodeList screensVR =
				guiManagerConfig.SelectNodes(globalVrService.IsVR() ? "/guimanager/vrscreens/screen" : "/guimanager/screens/screen");

			screenRegistry = new Dictionary<string, ProxyScreen>(screens.Count + screensVR.Count);
			for (int index = 0; index < screens.Count; index++)
			{
				XmlNode node = screens.Item(index);
				screenRegistry.Add(node.Attributes["id"].Value,
					new ProxyScreen(this, node.Attributes["prefabs"].Value.Split(',')));
			}
			for (int index = 0; index < screensVR.Count; index++)
			{
				XmlNode node = screensVR.Item(index);
				screenRegistry.Add(node.Attributes["id"].Value,
					new ProxyScreen(this, node.Attributes["prefabs"].Value.Split(',')));
			}
			XmlNodeList popups = guiManagerConfig.SelectNodes("/guimanager/popups/popup");

			popupRegistry = new Dictionary<string, ProxyPopup>(popups.Count);
			for (int index = 0; index < popups.Count; index++)
			{
				XmlNode node = popups.Item(index);
				popupRegistry.Add(node.Attributes["id"].Value, new ProxyPopup(this, node.Attributes["prefab"].Value));
			}

			XmlNodeList anims = guiManagerConfig.SelectNodes("guimanager/anims/anim");

			for (int index = 0; index < anims.Count; index++)
			{
				XmlNode anim = anims.Item(index);
				AnimDefinition ads = new AnimDefinition();
				ads.atlas = anim.Attributes["atlas"].Value;
				ads.spritePrefix = anim.Attributes["prefix"].Value;
				// The numbers use the current culture, and mode must match an ANIM_PLAYBACK_MODE
				// name exactly, because Enum.Parse is case-sensitive here.
				ads.minValue = int.Parse(anim.Attributes["minValue"].Value);
				ads.maxValue = int.Parse(anim.Attributes["maxValue"].Value);
				ads.frameSeconds = float.Parse(anim.Attributes["duration"].Value);
				ads.playbackType = (ANIM_PLAYBACK_MODE) Enum.Parse(typeof (ANIM_PLAYBACK_MODE), anim.Attributes["mode"].Value);
				animDefinitions.Add(anim.Attributes["name"].Value, ads);
			}
			// Only the text was needed, so the TextAsset is unloaded once parsing is done.
			Resources.UnloadAsset(tAsset);
		}

		protected void InitGUISpriteAtlas()
		{
			// Resets the atlas cache; Release sets it to null again.
			spriteAtlasRegistry = new Dictionary<string, SpriteAtlas>();
			smkSpriteAtlas = new SMKSpriteAtlasManager(BundleService);
		}

		protected void ParseMonitorsConfig()
		{
			//monitors PositionRect
			monitorDB = HMonitorContainer.LoadConfigFile(Application.dataPath + "/configuration/data/ConfigurationMonitors.xml", numMonitors);

			monitorsConfiguration = new Dictionary<string, HMonitor>();
			foreach (HMonitor monitor in monitorDB.Monitors)
			{
				monitorsConfiguration.Add(monitor.id, monitor);
			}
		}

		protected void Release()
		{
			if (spriteAtlasRegistry == null)
			{
				return;
			}

			spriteAtlasRegistry.Clear();
			spriteAtlasRegistry = null;
		}

		/// <summary>
		/// The main monitor is skipped; every other monitor gets the layers.
		/// </summary>
		protected void SetMonitorBackgroundLayers(string materialName)
		{
			foreach (HUDMonitor monitor in Monitors)
			{
				if (m_MainMonitor != monitor)
				{
					monitor.ActivateBackgroundLayers(materialName);
				}
			}
		}

		/// <summary>
		/// Visible makes the main monitor Active and the others Passive; hidden makes every monitor
		/// Blank.
		/// </summary>
		protected void SetMonitorBackgrounds(bool visible)
		{
			foreach (HUDMonitor monitor in Monitors)
			{
				if (m_MainMonitor != monitor)
				{
					if (visible)
					{
						monitor.setBackground(BackgroundStates.Passive);
					}
					else
					{
						monitor.setBackground(BackgroundStates.Blank);
					}
				}
				else
				{
					if (visible)
					{
						monitor.setBackground(BackgroundStates.Active);
					}
					else
					{
						monitor.setBackground(BackgroundStates.Blank);
					}
				}
			}
		}

		protected virtual void OnDisable()
		{
			// Releasing the atlas cache here leaves spriteAtlasRegistry null until
			// InitGUISpriteAtlas runs again.
			Release();

			if (input != null)
			{
				input.UnsubscribeButtonPressed(SetMonitorSettings, actionMonitorSettings);
			}
		}

		protected bool CalculateMonitors()
		{
			// Reloads the HUD configuration instead of reusing _hudScreenConfiguration, so it gets
			// the same VR or non-VR choice.
			HudScreenConfiguration monitorPositions = GetConfiguration();
			GameObject monitorPrefab = globalCameraService.IsMultiDisplay ? multiDisplayMonitor : monoDisplayMonitor;
			// Runs before the monitors exist. Each call adds another input module to the
			// EventSystem.
			AddInputModule();
			float offset = 0.0f;
			// Monitors sit side by side: with widths of 1920 each, three monitors get x offsets of
			// 0, 1920 and 3840.
			for (int i = 0; i < monitorPositions.hudPositions.Count; i++)
			{
				GameObject go = Container.InstantiatePrefab(monitorPrefab);
				if (go != null)
				{
					go.transform.position = HUDMainCamera.gameObject.transform.position;
					go.transform.rotation = Quaternion.identity;
					go.transform.SetParent(transform);
					if (globalCameraService.IsMultiDisplay)
					{
						globalCameraService.SetDisplay(go.GetComponent<Camera>(), monitorPositions.hudPositions[i]);
						globalCameraService.SetDisplay(go.GetComponent<Canvas>(), monitorPositions.hudPositions[i]);
						globalCameraService.SetViewportRect(go.GetComponent<Camera>(), monitorPositions.hudPositions[i], false);
					}
					RectTransform panelRect = go.GetComponent<RectTransform>();

					go.name = "Monitor " + i.ToString();

					HUDMonitor monitor = go.GetComponent<HUDMonitor>();
					monitor.Id = i;
					monitor.m_localPosition = new Vector3(offset, 0.0f, 0.0f);
					// Anchored to the left edge and stretched vertically; sizeDelta fixes the
					// width and a height of 0 fills the parent's height.
					panelRect.anchorMax = new Vector2(0.0f, 1.0f);
					panelRect.anchorMin = Vector2.zero;
					panelRect.sizeDelta = new Vector2(globalCameraService.Width(monitorPositions.hudPositions[i]), 0);
					panelRect.localPosition = new Vector3(offset, 0.0f);
					panelRect.localScale = Vector3.one;
					panelRect.anchoredPosition = new Vector2(offset, 0.0f);
					Monitors.Add(monitor);
					offset += globalCameraService.Width(monitorPositions.hudPositions[i]);
					// A MainRight or Eyes position makes that monitor the main one. If several
					// match, the last one wins; if none matches, m_MainMonitor stays null.
					if (monitorPositions.hudPositions[i] == ScreenConfiguration.ScreenPosition.MainRight ||
 					monitorPositions.hudPositions[i] == ScreenConfiguration.ScreenPosition.Eyes)
					{
						m_MainMonitor = monitor;
						monitor.IsMainMonitor = true;
						monitor.SetVersion(configuration.Version);
						monitor.setBackground(BackgroundStates.Active);
					}
					else
					{
						monitor.IsMainMonitor = false;
						monitor.setBackground(BackgroundStates.Passive);
					}
				}
				else
				{
					// A failed instantiation stops the loop, and the monitors already created stay
					// in the list.
					return false;
				}
			}

			return true;
		}

		private void AddInputModule()
		{
			// Uses the first active EventSystem in the children and throws if there is none.
			// Instructor mode gets Unity's StandaloneInputModule and every other mode gets
			// BabelInputModule; the object is then injected.
			GameObject evntSys = GetComponentInChildren<EventSystem>().gameObject;
			if (simulatorMode.InstallationMode == Mode.Instructor)
			{
				evntSys.AddComponent<StandaloneInputModule>();
			}
			else
			{
				evntSys.AddComponent<BabelInputModule>();
			}
			Container.InjectGameObject(evntSys);
		}

		/// <inheritdoc cref="IGUIService.setConfigurationMonitor" />
		public void setConfigurationMonitor(int monitor)
		{
			// The index is a list position. Position is the base position plus the offset, and
			// scale is 1 plus the offset scale, so an offset scale of 0.1 gives 1.1.
			HUDMonitor hud = Monitors[monitor];
			RectTransform RectTrans = hud.gameObject.GetComponent<RectTransform>();
			RectTrans.localPosition = new Vector3(hud.m_localPosition.x + hud.m_offsetPosition.x,
				hud.m_localPosition.y + hud.m_offsetPosition.y, 0.0f);
			RectTrans.localScale = new Vector3(1 + hud.m_offsetScale.x, 1 + hud.m_offsetScale.y, 1.0f);
		}

		public void resetConfigurationMonitor(int monitor)
		{
			HUDMonitor hud = Monitors[monitor];
			RectTransform RectTrans = hud.gameObject.GetComponent<RectTransform>();
			// Offsets are read from monitorsConfiguration under the index as text ("0", "1", ...).
			// A missing id throws KeyNotFoundException, and the values are parsed with the current
			// culture.
			hud.m_offsetPosition = new Vector3(float.Parse(monitorsConfiguration[monitor.ToString()].posX), float.Parse(monitorsConfiguration[monitor.ToString()].posY),
				0.0f);
			hud.m_offsetScale = new Vector3(float.Parse(monitorsConfiguration[monitor.ToString()].scaleX),
				float.Parse(monitorsConfiguration[monitor.ToString()].scaleY), 0.0f);
			RectTrans.localPosition = new Vector3(hud.m_localPosition.x + hud.m_offsetPosition.x,
				hud.m_localPosition.y + hud.m_offsetPosition.y, hud.m_localPosition.z);
			RectTrans.localScale = new Vector3(hud.m_offsetScale.x + 1, hud.m_offsetScale.y + 1, 1.0f);
			RectTrans.anchoredPosition = new Vector2(hud.m_localPosition.x + hud.m_offsetPosition.x,
				hud.m_localPosition.y + hud.m_offsetPosition.y);
		}

		#endregion

		/// <inheritdoc cref="IGUIService.PositionateInMonitor" />
		public static void PositionateInMonitor(Transform t, int monitor, List<HUDMonitor> monitors)
		{
			// With only one monitor, the requested index is ignored and monitor 0 is used.
			int actualMonitor = monitors.Count > 1 ? monitor : 0;

			RectTransform panelRect = t.GetComponent<RectTransform>();
			if (panelRect != null)
			{
				panelRect.anchorMax = Vector2.one;
				panelRect.anchorMin = Vector2.zero;
				panelRect.sizeDelta = Vector2.zero;
				panelRect.localPosition = Vector3.zero;
				panelRect.localScale = Vector3.one;
				panelRect.anchoredPosition = Vector2.zero;
			}

			HUDMonitor m = monitors[actualMonitor];
			// worldPositionStays is false, so the zeroed local values set above stay relative to
			// the monitor panel.
			t.SetParent(m.Panels.transform, false);
		}

		#region Events

		private void OnLoadSimulation()
		{
			// Requires m_MainMonitor, which CalculateMonitors sets only when a main position is
			// configured.
			m_MainMonitor.SetTMVersion(contextService.GetVariableValue<string>("TMVersion"));
		}

		public void OnEndSimulation()
		{
			m_MainMonitor.SetTMVersion(String.Empty);
		}

		#endregion
	}
}
