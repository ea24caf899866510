/*
 * Scene service that forwards show and hide requests for special screens to a SpecialScreenManager
 * component on the same GameObject. InitializeInScene has to run first: it fetches the manager,
 * gives it the configured setting and the display layout read from the global camera service,
 * initializes it with the container, and only then reports the service ready. At exercise end
 * every screen is hidden.
 */
using TellaDor.Configuration;
using TellaDor.Services.ProductService;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class SpecialScreenService : MonoBehaviour, ISpecialScreenService, ISceneService
    {
        /// <summary>
        /// Handed to the manager in InitializeInScene.
        /// </summary>
        [Inject] private DiContainer container;
        [Inject] private IProductService productService;
        [Inject] private IConfiguration configuration;
        [Inject] private IGlobalCameraService globalCameraService;
        /// <summary>
        /// Null until InitializeInScene runs, so ShowScreen, HideScreen or OnExerciseEndInScene
        /// called earlier would throw NullReferenceException.
        /// </summary>
        private SpecialScreenManager manager;

        private SpecialScreenConfigurableSetting configurableSetting;
        /// <summary>
        /// Copied from the global camera service at scene initialization and not refreshed
        /// afterwards.
        /// </summary>
        private bool isMultiDisplay;
        private int numLogicScreens;

        #region IService interface

        /// Description that identifies the service
        public string ServiceName { get; }

        /// Flag to identify that the service is initialized
        public bool IsServiceReady { get; private set; }

        /// Notifications events
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        #endregion

        #region ISceneService interface

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            manager = GetComponent<SpecialScreenManager>();
            // Has to follow the GetComponent call, because SetProductSetting writes the setting
            // into the manager.
            SetProductSetting();
            manager.Initialize(container, isMultiDisplay, numLogicScreens);
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        private void SetProductSetting()
        {
            configurableSetting = configuration.GetSetting<SpecialScreenConfigurableSetting>();
            manager.ConfigurableSetting = configurableSetting;   
            
            isMultiDisplay = globalCameraService.IsMultiDisplay;
            // Read at initialization time, so a later change in the camera service's screen count
            // is not seen by the manager.
            numLogicScreens = globalCameraService.NumLogicScreens();
        }

        public void FinalizeInScene() { }

        public void OnExerciseEndInScene()
        {
            // Screens stay hidden until they are shown again.
            manager.HideAll();
        }

        #endregion
        
        #region ISpecialSrceenService interface
         
        /// <summary>
        /// Show the special screen
        /// </summary>
        /// <param name="id"></param>
        /// <param name="xPos">Horizontal pos [0,1]</param>
        /// <param name="yPos">Vertical pos [0,1]</param>
        /// <param name="width">size [0,1]</param>
        /// <param name="height">size [0,1]</param>
        public void ShowScreen(SpecialScreenID id, float xPos, float yPos, float width, float height, params object[] optionals)
        {
            // The extra arguments are passed through untouched. The position and size arguments
            // are fractions in the 0 to 1 range, as the summary above states.
            manager.ShowScreen(id, xPos, yPos, width, height, optionals);
        }

        public void HideScreen(SpecialScreenID id)
        {
            manager.HideScreen(id);
        }

        #endregion
        
    }
}
