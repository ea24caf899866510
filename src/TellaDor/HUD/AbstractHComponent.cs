using System;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base for the HUD components (HCOM_*). A screen adds the component to a descriptor's object
    /// through the container, calls InitializeComponent with itself and the descriptor, and then
    /// ShowComponent with the screen data; HideScreen calls HideComponent.
    /// </summary>
    public abstract class AbstractHComponent : MonoBehaviour, IHComponent
    {
        [Inject] protected IGUIService _guiService;
        [Inject] protected DiContainer _container;
        [InjectOptional] protected ISimulatorModes simulatorModes;

        /// <summary>
        /// Descriptor type full name to component type names, as the screens use it.
        /// </summary>
        [InjectOptional(Id = "descriptorsToComponents")] protected Dictionary<string, string> _descriptorsToComponents;

        protected IHScreen _screen;
        protected IHComponentDescriptor _componentDescriptor;
        protected object _screenData;

        /// <summary>
        /// Widgets this component created through the GUI service.
        /// </summary>
        protected List<HWidget> hudElements = new List<HWidget>();

        /// <summary>
        /// Id under which a screen can show or hide this component; the type name unless a
        /// component names itself.
        /// </summary>
        public virtual string ComponentID
        {
            get { return GetType().Name; }
        }

        public IHScreen ParentScreen
        {
            get { return _screen; }
        }

        public IGUIService GUIService
        {
            get { return _guiService; }
        }

        public IHComponentDescriptor ComponentDescriptor
        {
            get { return _componentDescriptor; }
        }

        public object ScreenData
        {
            get { return _screenData; }
        }

        public virtual void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _screen = screen;
            _componentDescriptor = descriptor;
        }

        /// <summary>
        /// Shows again with the data of the last show.
        /// </summary>
        public virtual void ShowComponent()
        {
            ShowComponent(_screenData);
        }

        public virtual void ShowComponent(object screenData)
        {
            _screenData = screenData;
        }

        public virtual void HideComponent()
        {
        }

        /// <summary>
        /// Shows a button as switched on (its pressed colour) or off (its normal colour) without
        /// changing whether it can be clicked.
        /// </summary>
        protected void ToggleVisualActivation(Selectable selectable, bool active)
        {
            if (selectable == null)
                return;

            Graphic graphic = selectable.targetGraphic;

            if (graphic != null)
            {
                graphic.color = active ? selectable.colors.pressedColor : selectable.colors.normalColor;
            }
        }

        /// <summary>
        /// Builds and shows the components of the descriptors under an object spawned at run time
        /// (a row, a panel), the way the screen does for its own descriptors, and gives them this
        /// component's screen and screen data.
        /// </summary>
        protected void LoadDescriptorsToComponents(GameObject instance)
        {
            if (instance == null)
                return;

            List<AbstractHComponent> instances = new List<AbstractHComponent>();

            foreach (AbstractHComponentDescriptor descriptor in instance.GetComponentsInChildren<AbstractHComponentDescriptor>())
            {
                string descriptorType = descriptor.GetType().ToString();
                string componentNames;

                if (_descriptorsToComponents == null || !_descriptorsToComponents.TryGetValue(descriptorType, out componentNames))
                {
                    Debug.LogError("Handler doesn't exists for descriptor [" + descriptorType + "]");
                    continue;
                }

                foreach (string componentName in componentNames.Split(','))
                {
                    Type type = Type.GetType(componentName.Trim());
                    AbstractHComponent component = (AbstractHComponent) _container.InstantiateComponent(type, descriptor.gameObject);
                    component.InitializeComponent(_screen, descriptor);
                    instances.Add(component);
                }
            }

            foreach (AbstractHComponent component in instances)
            {
                component.ShowComponent(_screenData);
            }
        }
    }
}
