/*
 * Stands in as a single screen for a list of prefab screens. Each prefab name maps to an
 * AbstractHScreen that the GUI service instantiates lazily and that is cached in m_screens. Show,
 * hide, go back or front, component and register calls are forwarded, for each prefab name in
 * order, to its screen when one exists. Screens that implement ICanShowMessages are also kept in a
 * second list that receives message calls. Selection and background queries are answered by
 * defaultScreen, the first cached screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;

namespace TellaDor.HUD
{
    /// <summary>
    /// Es usada para crear screens a partir de prefab a partir del GUIManager sin que tenga que
    /// saber el tipo de la screen a crear.
    /// </summary>
    public class ProxyScreen : IHScreen, IScreenHasSelectableObject, IStackable, ICanShowMessages
    {
        /// <summary>
        /// Keyed by prefab name; only screens that were created and active are stored, so a failed
        /// prefab has no entry.
        /// </summary>
        public Dictionary<string, AbstractHScreen> m_screens;

        public bool DebugMode { get; set; }

        public bool StaticScreen { get; set; }
        /// <summary>
        /// Filled only in CreateScreen, so it holds the cached screens that implement
        /// ICanShowMessages.
        /// </summary>
        readonly List<ICanShowMessages> canShowMessageScreens;
        private IGUIService _guiManager;
        private string[] _prefabsNames;

        public ProxyScreen(IGUIService guiManager, string[] prefabsNames)
        {
            _guiManager = guiManager;
            _prefabsNames = prefabsNames;
            // Both collections are pre-sized to the prefab count; a null prefabsNames throws
            // NullReferenceException here.
            m_screens = new Dictionary<string, AbstractHScreen>(prefabsNames.Length);
            this.canShowMessageScreens = new List<ICanShowMessages>(prefabsNames.Length);
        }

        public virtual void InitializeScreen()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                // The ContainsKey check makes a repeated prefab name create only one screen and
                // lets a second call skip screens already built; a prefab that failed to create is
                // not cached and is attempted again.
                if (!this.m_screens.ContainsKey(this._prefabsNames[i]))
                    this.CreateScreen(this._prefabsNames[i]);
            }
        }

        public void ShowScreen(System.Object screenData)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                // Lazy creation here means ShowScreen works even if InitializeScreen was never
                // called; a duplicate prefab name gets ShowScreen twice on the same cached screen.
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                    screen.ShowScreen(screenData);

                //Vuelvo a seleccionarlo aquí porque cuando eso puede que cuando se haya hecho el setRoot de esta pantalla, no este disponible y no se seleccione, 
                //asi que selecciono aquí porque cuando le den a mostrar a la pantalla proxy, esta ya estará disponible
            }
            // The Count check runs first, so defaultScreen, which indexes screens[0], is never
            // read when no screen exists; reading it then would throw IndexOutOfRangeException.
            if (m_screens.Count > 0 && defaultSelectedObjectInScreen != null)
                EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
        }

        /// <summary>
        /// Returns the cached screen for the prefab at index i, or tries to create it; because
        /// failures are not cached, every forwarded call on a failing prefab asks the GUI service
        /// to create it again.
        /// </summary>
        private AbstractHScreen GetOrCreateScreen(int i)
        {
            AbstractHScreen screen;
            var screenPrefab = _prefabsNames[i];
            if (!m_screens.ContainsKey(screenPrefab))
            {
                screen = this.CreateScreen(screenPrefab);
            }
            else
            {
                screen = m_screens[screenPrefab];
            }

            return screen;
        }

        public void HideScreen()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                // Hiding can still instantiate a screen that was never created, since it goes
                // through GetOrCreateScreen.
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                    screen.HideScreen();
            }
        }

        public void GoBack()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                    screen.GoBack();
            }
        }

        public void GoFront()
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                    screen.GoFront();
            }
        }

        public void ShowComponent(string id)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                    screen.ShowComponent(id);
            }
        }

        public void HideComponent(string id)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                    screen.HideComponent(id);
            }
        }

        public bool MustShowMonitorBackground()
        {
            // Throws IndexOutOfRangeException through defaultScreen if no screen has been created
            // yet.
            return defaultScreen.MustShowMonitorBackground();
        }

        public string GetMaterialBackgroundName()
        {
            return defaultScreen.GetMaterialBackgroundName();
        }

        public void RegisterComponent(IHComponent component)
        {
            for (int i = 0; i < _prefabsNames.Length; i++)
            {
                var screen = GetOrCreateScreen(i);
                if (screen != null)
                {
                    screen.RegisterComponent(component);
                }
            }
        }

        [Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage()
        {
            CollectionUtils.RemoveAllNulls(canShowMessageScreens);

            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage();
            }
        }

        [Obsolete("Usar ShowMessage(IHUDMessage)")]
        public void ShowMessage(string message)
        {
            CollectionUtils.RemoveAllNulls(canShowMessageScreens);

            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage(message);
            }
        }

        /// <summary>
        /// Only screens that implemented ICanShowMessages when created are reached; the other
        /// wrapped screens never see messages.
        /// </summary>
        public void ShowMessage(IHUDMessage message)
        {
            CollectionUtils.RemoveAllNulls(canShowMessageScreens);

            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].ShowMessage(message);
            }
        }

        public void HideMessage()
        {
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].HideMessage();
            }
        }

        public void HideMessage(IHUDMessage message)
        {
            for (int i = 0; i < canShowMessageScreens.Count; i++)
            {
                canShowMessageScreens[i].HideMessage(message);
            }
        }

        /// <summary>
        /// Returns null, and caches nothing, when the service gives no object or an inactive one
        /// (which is destroyed). Otherwise the screen is initialized before it is stored.
        /// </summary>
        private AbstractHScreen CreateScreen(string prefabName)
        {
            AbstractHScreen screen = null;
            var screenGO = _guiManager.CreateScreen(prefabName);

            if (screenGO != null && screenGO.activeSelf)
            {
                screen = screenGO.GetComponent<AbstractHScreen>();
                screen.InitializeScreen();

                // Both callers check ContainsKey first, so Add never meets an existing key, which
                // would throw ArgumentException.
                this.m_screens.Add(prefabName, screen);

                ICanShowMessages messageScreen = screen as ICanShowMessages;
                if (messageScreen != null)
                {
                    canShowMessageScreens.Add(messageScreen);
                }
            }
            else if (screenGO != null)
            {
                GameObject.Destroy(screenGO);
            }

            return screen;
        }
        
        public int GetMonitorIndexForThisScreen()
        {
            return -1; //No importa porque la pantalla proxy no tiene en cuenta el índice del monitor
        }

        public void Positionate(List<HUDMonitor> monitors)
        {
            // Each wrapped screen is placed using its own GetMonitorIndexForThisScreen; the ==
            // null test, overloaded by Unity, also skips screens whose GameObjects were destroyed.
            foreach (var screen in m_screens.Values)
            {
                if (screen != null)
                {
                    if (!screen.IsVRScreen)
                    {
                        AbstractStateMachineGUIService.PositionateInMonitor(screen.transform,
                            screen.GetMonitorIndexForThisScreen(), monitors);
                    }
                    else
                    {
                        SetVRPivot(screen.GetRootPivot().gameObject, screen.gameObject);
                    }
                }
            }
        }

        private void SetVRPivot(GameObject vrPivot, GameObject instance)
        {
            // Setting transform.parent keeps the world pose and rewrites the local values, so they
            // are saved first and restored after. This keeps the same offset, rotation and scale
            // relative to the VR pivot as the screen had to its old parent; for example, a
            // localPosition of (0, 1, 2) is still (0, 1, 2) under the pivot.
            var localPosition = instance.transform.localPosition;
            var localRotation = instance.transform.localRotation;
            var localScale = instance.transform.localScale;

            instance.transform.parent = vrPivot.transform;
            instance.transform.localPosition = localPosition;
            instance.transform.localRotation = localRotation;
            instance.transform.localScale = localScale;
        }
        
        /// <summary>
        /// The proxy itself is never a VR screen; Positionate checks IsVRScreen on each wrapped
        /// screen instead.
        /// </summary>
        public bool IsVRScreen { get {return false; }  }

        /// <summary>
        /// Setters discard assigned values; reads always come from defaultScreen, so they throw
        /// while no screen exists.
        /// </summary>
        public GameObject firstSelectableObject
        {
            get { return defaultScreen.firstSelectableObject; }
            set { }
        }

        public GameObject lastSelectedObject
        {
            get { return defaultScreen.lastSelectedObject; }
            set { }
        }

        public GameObject defaultSelectedObjectInScreen
        {
            get { return defaultScreen.defaultSelectedObjectInScreen; }
        }

        /// <summary>
        /// This is the first entry of the dictionary's value enumeration, not necessarily the first
        /// prefab name, since a prefab that failed to create is absent; it throws
        /// IndexOutOfRangeException when m_screens is empty.
        /// </summary>
        public AbstractHScreen defaultScreen
        {
            get
            {
                return screens[0];
            }
        }

        /// <summary>
        /// Builds a new array on every read, so each defaultScreen access copies all values.
        /// </summary>
        public AbstractHScreen[] screens
        {
            get
            {
                return m_screens.Values.ToArray();
            }
        }
    }
}
