/*
 * Builds a configuration menu from the parameter IDs listed under Product_ConfigurationParams, one
 * widget per parameter, and applies the chosen values when the accept button is clicked. The
 * injected Initialize stores the configuration and requests the common sprite atlas, and
 * InitializeComponent binds the grid and the accept listener. ShowComponent rebuilds every widget
 * on each call, keys them by parameter key in menuButtons and links keyboard navigation in a chain
 * that runs from the cancel button, through the widgets top to bottom, to the accept button.
 * OnValidateChanges reads menuButtons back into a parameter dictionary, loads it into the
 * configuration and switches language when that parameter is present.
 */
using System;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_Configuration : AbstractParametersHComponent
    {
        private ILocalizationService _localizationService;
        
        private Dictionary<string, HWidget> menuButtons;
        private bool initialized = false;
        
        HDES_Configuration configurationDescriptor;
        
        private UnityEngine.U2D.SpriteAtlas atlas;
        
        public override string ComponentID
        {
            get { return this.GetType().ToString(); }
        }

        private ScrollRect _cachedUIDragScrollView;
        private void Awake()
        {
            this._cachedUIDragScrollView = base.GetComponent<ScrollRect>();
        }
        
        [Inject]
        private void Initialize(IConfiguration configuration, 
            ILocalizationService localizationService)
        {
            // A second call returns at once, so the dictionary is created and the atlas requested
            // only once.
            if(initialized == true)
                return;
            initialized = true;

            _configuration = configuration;
            _configDB = _configuration.ConfigurationParametersDB;
            _localizationService = localizationService;
			
            menuButtons = new Dictionary<string, HWidget>();

            // The atlas may instead arrive through the callback, which overwrites this field;
            // while it is null, ShowComponent leaves button sprites unchanged.
            atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            atlas = (UnityEngine.U2D.SpriteAtlas) commonAtlas;
        }
        
        
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            configurationDescriptor = (HDES_Configuration) descriptor;

            MenuGrid = configurationDescriptor.GridGameObject;
            
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();

            configurationDescriptor.AcceptButton.GetComponent<Button>().onClick.AddListener(OnValidateChanges);
            
            
        }

        public override void ShowComponent(object screenData)
        {
            try
            {
                string[] param_CP;
                // On a missing key the method returns before the old widgets are destroyed, so the
                // previous menu stays on screen.
                if (!_configuration.TryGetValue("Product_ConfigurationParams", out param_CP))
                {
                    Debug.LogWarning(string.Format("{0} No está configurada la variable {1}", this,"Product_ConfigurationParams"));
                    return;
                }

                HWidget firstHWidget = null;
                HWidget lastHWidget = null;
                
                Button firstHWidgetButton = null;
                Button lastHWidgetButton = null;
                
                // The widgets built by a previous call are destroyed before the map is cleared.
                foreach (var oldWidget in menuButtons.Values)
                    Destroy(oldWidget.gameObject);
                menuButtons.Clear();


                if (param_CP != null)
                {
                    for (var i = 0; i < param_CP.Length; i++)
                    {
                        var confParam = _configDB.GetParamByID(param_CP[i]);

                        // The prefab name is the runtime type name of the parameter, so each
                        // parameter class selects its own widget prefab.
                        HWidget widget =
                            _guiService.CreateHUDElement(confParam.GetType().ToString(), MenuGrid.gameObject);  
                        widget.ParentComponent = this;

                        if(firstHWidgetButton == null)
                            firstHWidgetButton = widget.GetComponent<Button>();

                        // Navigation is a struct, so each assignment copies it and the same local
                        // can be rewritten for the second button. For the first widget A, cancel
                        // goes down to A and keeps its own up target, while A goes up to cancel
                        // and has no down target yet.
                        if (firstHWidget == null)
                        {
                            firstHWidget = widget;
                            Navigation navigation = new Navigation();
                            navigation.mode = Navigation.Mode.Explicit;
                            navigation.selectOnDown = widget.GetComponent<Button>();
                            
                            navigation.selectOnUp = configurationDescriptor.CancelButton.navigation.selectOnUp;
                            
                            configurationDescriptor.CancelButton.navigation = navigation;

                            navigation.selectOnDown = null; 
                            navigation.selectOnUp = configurationDescriptor.CancelButton;
                            
                            widget.GetComponent<Button>().navigation = navigation;
                            widget.KeyNavegation = navigation;
                        }
                        else
                        {
                            // Links the previous widget down to this one, keeping its up target,
                            // and links this one up to the previous one. With widgets A then B,
                            // A.down becomes B and B.up becomes A; B.down stays empty until the
                            // loop ends.
                            Navigation navigation = new Navigation();
                            navigation.mode = Navigation.Mode.Explicit;
                            navigation.selectOnDown = widget.GetComponent<Button>();
                            navigation.selectOnUp = lastHWidget.GetComponent<Button>().navigation.selectOnUp;
                            
                            lastHWidget.GetComponent<Button>().navigation = navigation;
                            lastHWidget.KeyNavegation = navigation;
                            
                            navigation.selectOnDown = null;
                            navigation.selectOnUp = lastHWidget.GetComponent<Button>();

                            widget.GetComponent<Button>().navigation = navigation;
                            widget.KeyNavegation = navigation;
                        }


                        widget.ApplyData(confParam);
                        
                        lastHWidgetButton = widget.GetComponent<Button>();
                        lastHWidget = widget;
                        
                        // Parameter keys must be unique, since Dictionary.Add throws on a repeated
                        // key.
                        menuButtons.Add(confParam.key, widget);
                    }
                }

                // Closes the chain: the last widget goes down to accept, and accept goes up to it
                // while keeping its own down target.
                if (lastHWidget != null)
                {
                    Navigation navigation = new Navigation();
                    navigation.mode = Navigation.Mode.Explicit;
                    navigation.selectOnDown = configurationDescriptor.AcceptButton;
                    navigation.selectOnUp = lastHWidget.GetComponent<Button>().navigation.selectOnUp;
                    lastHWidget.GetComponent<Button>().navigation = navigation;
                    lastHWidget.KeyNavegation = navigation;
                    
                    navigation.selectOnDown = configurationDescriptor.AcceptButton.navigation.selectOnDown;
                    navigation.selectOnUp = lastHWidget.GetComponent<Button>();
                    configurationDescriptor.AcceptButton.navigation = navigation;
                }

                if (firstHWidgetButton != null && atlas != null)
                {
                    // The count is of listed IDs, so one ID gives the top button the ALONE sprite
                    // and two or more give it FIRST.
                    if (param_CP.Length > 1)
                    {
                        HSelectionButton.ChangeSprite(firstHWidgetButton, 
                            BUTTON_POSITION_SPRITE.FIRST, 
                            atlas);
                    }
                    else
                    {
                        HSelectionButton.ChangeSprite(firstHWidgetButton, 
                            BUTTON_POSITION_SPRITE.ALONE, 
                            atlas);
                    }

                }
                
                // With a single widget both references match, so the ALONE sprite set above is
                // kept; middle widgets keep their prefab sprite.
                if (lastHWidgetButton != null && atlas != null && lastHWidgetButton != firstHWidgetButton)
                {
                    HSelectionButton.ChangeSprite(lastHWidgetButton, 
                        BUTTON_POSITION_SPRITE.LAST, 
                        atlas);
                }

                // Layout is recomputed after the children change, so the grid places the new
                // widgets.
                MenuGrid.SetLayoutHorizontal();
                MenuGrid.SetLayoutVertical();
                
                // With no widgets built, focus goes to the accept button.
                if (firstHWidget != null)
                    EventSystem.current.SetSelectedGameObject(firstHWidget.gameObject);
                else
                    EventSystem.current.SetSelectedGameObject(configurationDescriptor.AcceptButton.gameObject);


                base.ShowComponent();
            }
            catch (KeyNotFoundException e)
            {
                // Any KeyNotFoundException raised during the build is logged and focus moves to
                // accept; widgets made before it stay in menuButtons.
                Debug.LogError("Product without label for configuration parameters. " + e);
                EventSystem.current.SetSelectedGameObject(configurationDescriptor.AcceptButton.gameObject);
            }
        }

        private void OnDestroy()
        {
            // Pairs with the AddListener call in InitializeComponent.
            configurationDescriptor.AcceptButton.GetComponent<Button>().onClick.RemoveListener(OnValidateChanges);
        }

        private void OnValidateChanges()
        {
            Dictionary<string, Param> newConfigDictionary = new Dictionary<string, Param>();

            foreach (var entry in menuButtons)
            {
                // Only widgets whose current parameter has ButtonAction "1" are applied; each adds
                // its argument name with its selected value as a public Param.
                if ((menuButtons[entry.Key] as HWID_ConfigurationParameterHSelectionButton).CurrentParameter.ButtonAction
                    .Equals("1"))
                {
                    HWID_ConfigurationParameterHSelectionButton widget =
                        menuButtons[entry.Key] as HWID_ConfigurationParameterHSelectionButton;

                    newConfigDictionary.Add(widget.CurrentParameter.Argument,
                        new Param(widget.CurrentParameter.Argument,
                            widget.CurrentParameterValue.Value,
                            Param.ParamAccesibleType.PUBLIC));
                }
            }

            // The language is switched only after the whole set has been loaded.
            _configuration.LoadConfigurationParams(newConfigDictionary);

            if (newConfigDictionary.ContainsKey("Configuration_Language"))
            {
                _localizationService.SetCurrentLanguage(newConfigDictionary["Configuration_Language"].value);
            }
        }
        
    }
}
