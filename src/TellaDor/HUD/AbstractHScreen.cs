/*
 * Base behaviour for HUD screens: it builds each screen's components from descriptor objects found
 * under it, shows and hides them, and handles focus when screens are stacked. InitializeScreen
 * gathers the descriptors and, for VR screens, ties the canvas to the VR HUD camera. ShowScreen
 * must come after it, because it reads the gathered array. ShowScreen maps each descriptor's type
 * name through the injected table to component types, creates them with the Zenject container and
 * shows them. HideScreen, ShowComponent and HideComponent work on the registry filled through
 * RegisterComponent, while GoBack and GoFront dim or restore the screen through its CanvasGroup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using Zenject;

namespace TellaDor.HUD
{
    public abstract class AbstractHScreen : MonoBehaviour, IHScreen, IScreenHasSelectableObject, IStackable
    {

        [Inject] protected IGUIService _GUIService;
        [Inject] protected DiContainer container;
        [Inject] protected IConfiguration _configuration;

        [InjectOptional] private IAWSCameraService cameraService;
        [Inject]private IGlobalCameraService _cameraService; 

        /// <summary>
        /// Keys are descriptor type names as given by GetType().ToString(), namespace included;
        /// values list one or more component type names separated by commas.
        /// </summary>
        [Inject(Id = "descriptorsToComponents")] protected Dictionary<string, string> DescriptorToComponent;

        /// <summary>
        /// Keyed by ComponentID; stays null until the first RegisterComponent call.
        /// </summary>
        protected Dictionary<string, IHComponent> _ComponentsRegistry;
        /// <summary>
        /// Set by InitializeScreen and walked by ShowScreen.
        /// </summary>
        protected AbstractHComponentDescriptor[] _ComponentsDescriptors;

        [SerializeField] protected bool _DebugMode;

        public bool DebugMode
        {
            get { return _DebugMode; }
            set { _DebugMode = value; }
        }

        public virtual bool IsVRScreen
        {
            get { return false; }
        }

        [SerializeField] protected bool _StaticScreen;

        public bool StaticScreen
        {
            get { return _StaticScreen; }
            set { _StaticScreen = value; }
        }

        public abstract bool MustShowMonitorBackground();
        public abstract string GetMaterialBackgroundName();

        #region UI specific implementations

        private GameObject m_lastSelectedObject;
        [SerializeField] protected GameObject m_defaultSelectedObjectInScreen;
        protected GameObject m_lastSelectedObjectInScreen;

        public GameObject firstSelectableObject { get; set; }
        public GameObject lastSelectedObject
        {
            get
            {
                // Unity's bool test treats a destroyed object as false, so a destroyed last
                // selection falls back to firstSelectableObject.
                if (m_lastSelectedObject)
                    return m_lastSelectedObject;

                return firstSelectableObject;
            }
            set { m_lastSelectedObject = value; }
        }
        public virtual GameObject defaultSelectedObjectInScreen
        {
            get { return m_defaultSelectedObjectInScreen; }
            set { m_defaultSelectedObjectInScreen = value; }
        }

        public virtual GameObject lastSelectedObjectInScreen
        {
            get { return m_lastSelectedObjectInScreen; }
        }
        #endregion

        protected object screenData;

        /// <summary>
        /// Returns a new list on every call, so adding to it never changes the registry. It is null
        /// until a component is registered.
        /// </summary>
        protected List<IHComponent> components
        {
            get
            {
                if (_ComponentsRegistry == null)
                    return null;

                return _ComponentsRegistry.Values.ToList();
            }
        }

        public virtual Transform GetRootPivot()
        {
            return transform;
        }

        // the initialization is called once when engine is initialized
        public virtual void InitializeScreen()
        {
            // GetComponentsInChildren returns only descriptors on active objects, this object
            // included, so descriptors under inactive children are not built by ShowScreen.
            _ComponentsDescriptors = transform.GetComponentsInChildren<AbstractHComponentDescriptor>();

            // The VR camera link is made only when the optional camera service was injected and a
            // subclass reports IsVRScreen true.
            if (cameraService != null)
            {
                if (IsVRScreen)
                {
                    Canvas canvas = GetComponentInChildren<Canvas>();

                    if (canvas != null)
                    {
                        // The cast yields null when the main logic camera lacks the VR extension,
                        // and then the canvas camera is left as it was.
                        IVRLogicCameraExtension vrCameraExtension = cameraService.MainLogicCamera as IVRLogicCameraExtension;

                        if (vrCameraExtension != null)
                        {
                            canvas.worldCamera = vrCameraExtension.VRHudCamera;

                            // Unity's bool test skips this when VRHudCamera is null or destroyed.
                            if (canvas.worldCamera)
                            {
                                canvas.worldCamera.transform.AddChildAndResetItsLocalPositionAndRotation(this.transform);
                            }
                        }
                    }
                }
            }
        }

        // This is called when components have to be instantiated, for example when a screen opens
        public virtual void ShowScreen(object screenData)      // parameters required to show
        {
            // Kept so ShowScreenChildInstance can pass the same data to components it builds
            // later.
            this.screenData = screenData;

            List<AbstractHComponent> actualInstances = new List<AbstractHComponent>();

            for (int i = 0; i < _ComponentsDescriptors.Length; i++)
            {
                AbstractHComponentDescriptor descriptor = _ComponentsDescriptors[i];

                // ToString gives the namespace-qualified name, e.g. TellaDor.HUD.SomeDescriptor,
                // which must match the table key exactly.
                string descriptorType = descriptor.GetType().ToString();

                string componentName;

                if (DescriptorToComponent.TryGetValue(descriptorType, out componentName))
                {
                    bool componentAlreadyExists = false;

                    // Example: "A, B" splits to "A" and " B", each trimmed before lookup; because
                    // every comma splits, entries cannot carry assembly-qualified names.
                    string[] splittedComponents = componentName.Split(new char[] {','});

                    foreach (string splittedComponent in splittedComponents)
                    {
                        Type type = Type.GetType(splittedComponent.Trim());

                        // On a static screen, finding a component of that type already under the
                        // screen stops work on this descriptor: types listed before it are already
                        // created and kept, the rest are skipped, and the object is not injected.
                        if (StaticScreen)
                        {
                            if (this.GetComponentInChildren(type).IsNotNull())
                            {
                                componentAlreadyExists = true;
                                break;
                            }
                        }

                        AbstractHComponent instance = (AbstractHComponent) container.InstantiateComponent(type,
                            descriptor.gameObject);

                        instance.InitializeComponent(this, descriptor);

                        actualInstances.Add(instance);
                    }

                    if (!componentAlreadyExists)
                    {
                        // Zenject injects every component on the descriptor's object and its
                        // children, the descriptor included.
                        container.InjectGameObject(descriptor.gameObject);
                    }

                }
                else
                {
                    // An unmapped descriptor is logged and skipped; the other descriptors are
                    // still built.
                    Debug.LogError("Handler doesn't exists for descriptor [" + descriptorType + "]");
                }
            }

            // Showing waits until every component is created and initialized, so a component's
            // ShowComponent can reach the others built in this pass.
            foreach (AbstractHComponent actualInstance in actualInstances)
            {
                actualInstance.ShowComponent(screenData);
            }
        }

        /// <summary>
        /// Builds components for descriptors inside a spawned child object the way ShowScreen does,
        /// but with no StaticScreen check and no InjectGameObject call, passing them the screenData
        /// stored by the last ShowScreen; a null instance does nothing.
        /// </summary>
        protected virtual void ShowScreenChildInstance(GameObject instance)
        {
            if (instance != null)
            {
                List<AbstractHComponent> actualInstances = new List<AbstractHComponent>();

                AbstractHComponentDescriptor[] childDescriptors = instance.GetComponentsInChildren<AbstractHComponentDescriptor>();

                for (int i = 0; i < childDescriptors.Length; i++)
                {
                    AbstractHComponentDescriptor descriptor = childDescriptors[i];

                    string descriptorType = descriptor.GetType().ToString();

                    string componentName;

                    if (DescriptorToComponent.TryGetValue(descriptorType, out componentName))
                    {
                        string[] splittedComponents = componentName.Split(new char[] { ',' });

                        for (int j = 0; j < splittedComponents.Length; j++)
                        {
                            AbstractHComponent component = (AbstractHComponent) container.InstantiateComponent(
                                Type.GetType(splittedComponents[j].Trim()), descriptor.gameObject);

                            component.InitializeComponent(this, childDescriptors[i]);

                            actualInstances.Add(component);
                        }

                    }
                    else
                    {
                        Debug.LogError("Handler doesn't exists for descriptor [" + descriptorType + "]");
                    }
                }

                foreach (AbstractHComponent instanceComponent in actualInstances)
                {
                    instanceComponent.ShowComponent(screenData);
                }
            }
        }

        // This is called when compoents are hidded or destroyed, for example when a screen is closed
        public virtual void HideScreen()
        {
            // With no registration yet there is nothing to hide; each read of components builds a
            // fresh list.
            if (components == null)
                return;

            // Static screens keep their components shown when the screen is hidden.
            if (StaticScreen)
            {
                return;
            }

            foreach (IHComponent component in components)
            {
                component.HideComponent();
            }
        }

        public virtual void GoBack()
        {
            // Screens without a CanvasGroup are left unchanged when pushed back.
            CanvasGroup canvasgroup = gameObject.GetComponent<CanvasGroup>();

            if (canvasgroup != null)
            {
                // Half alpha dims the screen while another is in front, and it stops taking input
                // and raycasts.
                canvasgroup.alpha = 0.5f;
                canvasgroup.interactable = false;
                canvasgroup.blocksRaycasts = false;
            }
        }

        public virtual void GoFront()
        { 
            CanvasGroup canvasgroup = gameObject.GetComponent<CanvasGroup>();

            if (canvasgroup != null)
            {
                canvasgroup.alpha = 1;
                canvasgroup.interactable = true;
                canvasgroup.blocksRaycasts = true;
            }

            // lastSelectedObject already falls back to firstSelectableObject, so the default
            // object is used only when neither is set and alive.
            if (lastSelectedObject != null)
            {
                EventSystem.current.SetSelectedGameObject(lastSelectedObject);
            }
            else
            {
                EventSystem.current.SetSelectedGameObject(defaultSelectedObjectInScreen);
            }
        }

        public void ShowComponent(string id)
        {
            // Here and in HideComponent the registry must exist, so RegisterComponent has to run
            // first; an unknown id is ignored.
            if (_ComponentsRegistry.ContainsKey(id))
            {
                _ComponentsRegistry[id].ShowComponent();
            }
        }

        public void HideComponent(string id)
        {
            if (_ComponentsRegistry.ContainsKey(id))
            {
                _ComponentsRegistry[id].HideComponent();
            }
        }

        [Obsolete]
        public virtual bool MustShowStudentInfo()
        {
            return false;
        }

        public virtual void RegisterComponent(IHComponent component)
        {
            if (_ComponentsRegistry == null)
                _ComponentsRegistry = new Dictionary<string, IHComponent>();

            // A second component with the same ComponentID replaces the first.
            _ComponentsRegistry[component.ComponentID] = component;
        }

        public virtual int GetMonitorIndexForThisScreen()
        {

            int productScreenNumber;

            // Example: a Product_Screen_Number of 3 returns the value of
            // Product_Hud_Monitor_Index_Configuration; a missing key or a count of 1 or less
            // returns 0.
            if (_configuration.TryGetValue("Product_Screen_Number", out productScreenNumber))
            {
                if (productScreenNumber > 1)
                {
                    int monitorIndex;

                    // Its bool result is ignored; whatever TryGetValue leaves in monitorIndex is
                    // returned.
                    _configuration.TryGetValue("Product_Hud_Monitor_Index_Configuration", out monitorIndex);

                    return monitorIndex;
                }
            }
            
            return 0;
        }
    }
}
