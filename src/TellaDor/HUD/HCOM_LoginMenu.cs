/*
 * Runs the login menu's update notice by polling user-scope environment variables. One coroutine
 * copies an updater status string into a text field every 4 seconds, and another checks every 10
 * seconds for a reported version or a restart request. A reported version shows the update button
 * and makes a warning title flash. When the version is cleared, the flashing stops and the menu
 * returns to its starting state. A restart request records an authorization flag and quits the
 * application.
 */
namespace TellaDor.HUD
{
    using System.Collections;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using System;
    using UnityEngine.U2D;
    using TellaDor.Configuration;
    using Zenject;

    public class HCOM_LoginMenu : AbstractHComponent
    {
        private const string LOG_TAG = "HCOM_LoginMenu";
        private HDES_LoginMenu loginMenuDescriptor;
        private IConfiguration _configuration;
        private string[] productConfigurationParams;

        protected IEnumerator animRoutine;
        protected IEnumerator hideRoutine;
        protected IEnumerator generalRoutine;
        protected IEnumerator stateInfoRoutine;

        private string lastVersionID;
        /// <summary>
        /// True while the flashing coroutine runs. It keeps CheckForUpdate from starting a second
        /// one and tells it when HideAlert is needed.
        /// </summary>
        private bool animRoutineRunning;
        private SpriteAtlas atlas;

        [Inject]
        void OnInject(IConfiguration configuration)
        {
            _configuration = configuration;
            // If the atlas has not loaded by the time InitializationGUIComponentes runs, the login
            // button keeps its default sprite.
            atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        public override void ShowComponent(object screenData)
        {

        }

        /// <summary>
        /// Both polling coroutines loop forever and end only when this GameObject is deactivated or
        /// destroyed.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            loginMenuDescriptor = (HDES_LoginMenu)descriptor;
            InitializationGUIComponentes();

            generalRoutine = CheckForUpdate(10.0f);
            StartCoroutine(generalRoutine);
       
            stateInfoRoutine = ReloadStateInfo(4.0f);
            StartCoroutine(stateInfoRoutine);
        }

        private void ShowUpdateQuestionPopup()
        {
            
        }

        /// <summary>
        /// Resets the menu to its idle state and is reused by HideAlert. It clears the running
        /// flag, hides and disables the update button, hides the warning title at once, and gives
        /// focus back to the login button.
        /// </summary>
        private void InitializationGUIComponentes()
        {
            animRoutineRunning = false;
            loginMenuDescriptor.updateButton.interactable = false;
            loginMenuDescriptor.updateButton.gameObject.SetActive(false);

            // The configuration button is shown only when the key exists and holds a non-empty
            // array. Otherwise the login button is the only entry and gets the ALONE sprite.
            if (_configuration.TryGetValue("Product_ConfigurationParams", out productConfigurationParams)
                && ObjectUtil.IsNotNull(productConfigurationParams) && productConfigurationParams.Length > 0)
            {
                loginMenuDescriptor.configurationButton.gameObject.SetActive(true);
                loginMenuDescriptor.configurationButton.interactable = true;                    
            }
            else
            {
                if(atlas != null)
                {
                    var button = loginMenuDescriptor.loginButton.GetComponent<Button>();
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.ALONE, atlas);
                }

                loginMenuDescriptor.configurationButton.gameObject.SetActive(false);
                loginMenuDescriptor.configurationButton.interactable = false;
            }

            // A duration of 0 makes the fade instant, so the title stays invisible until the
            // flashing coroutine raises it.
            loginMenuDescriptor.warningTitle.CrossFadeAlpha(0, 0, true);

            EventSystem.current.SetSelectedGameObject(loginMenuDescriptor.loginButton.gameObject);
        }

        private IEnumerator ReloadStateInfo(float timeInterval)
        {
            while (true)
            {
                try
                {
                    // A missing variable returns null, which leaves the text null. A thrown error
                    // is logged and polling continues.
                    loginMenuDescriptor.statusInfoDownload.text = System.Environment.GetEnvironmentVariable("UpdaterState", System.EnvironmentVariableTarget.User);
                }
                catch
                {
                    Debug.LogError("Environment.GetEnvironmentVariable(UpdaterState, EnvironmentVariableTarget.User)");
                }

                yield return new WaitForSeconds(timeInterval);
            }
        }

        private IEnumerator CheckForUpdate(float timeInterval)
        {
            while (true)
            {
                try
                {
                    lastVersionID = System.Environment.GetEnvironmentVariable("latestVersion", System.EnvironmentVariableTarget.User);

                    string restartReady = System.Environment.GetEnvironmentVariable("restartWhenReady", System.EnvironmentVariableTarget.User);
                    // String.Equals is ordinal and case-sensitive, so only the exact text "True"
                    // triggers the quit. Application.Quit does not end this iteration, and the
                    // Editor ignores it.
                    if (restartReady != null && restartReady.Equals(bool.TrueString))
                    {
                        System.Environment.SetEnvironmentVariable("UserAuthorization", bool.TrueString, System.EnvironmentVariableTarget.User);
                        Application.Quit();
                    }

                    // The literal "empty" counts the same as a missing variable. Starting happens
                    // only when the alert is not running and hiding only when it is, so repeated
                    // polls with an unchanged state do nothing.
                    if (lastVersionID != null && !lastVersionID.Equals("empty"))
                    {
                        if (!animRoutineRunning)
                        {
                            animRoutine = DisplayFlashingAlert(0.5f);
                            StartCoroutine(animRoutine);
                        }
                    }
                    else
                    {
                        if (animRoutineRunning)
                        {
                            HideAlert();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure to read or write the variables is logged, and the loop continues
                    // to its next wait.
                    Debug.LogError("Error in get/set from Environment variables" + e);
                }
                yield return new WaitForSeconds(timeInterval);
            }
        }

        /// <summary>
        /// Never ends by itself; only HideAlert stops it. It shows the update button, puts focus on
        /// the login button, then switches the title between fully visible and hidden every
        /// interval. With 0.5 s that is one full blink per second.
        /// </summary>
        private IEnumerator DisplayFlashingAlert(float timeInterval)
        {
            animRoutineRunning = true;
            loginMenuDescriptor.updateButton.interactable = true;
            loginMenuDescriptor.updateButton.gameObject.SetActive(true);
            float alpha = 1.0f;

            EventSystem.current.SetSelectedGameObject(loginMenuDescriptor.loginButton.gameObject);

            while (true)
            {
                loginMenuDescriptor.warningTitle.CrossFadeAlpha(alpha, 0, true);

                yield return new WaitForSeconds(timeInterval);
                alpha = alpha == 1.0f ? 0.0f : 1.0f;
            }
        }

        private void HideAlert()
        {
            // Stops the flashing coroutine, if one was started, before the reset. The reset also
            // clears animRoutineRunning, so a later poll can start a new alert.
            if(animRoutine != null)
            {
                StopCoroutine(animRoutine);
            }
            
            InitializationGUIComponentes();
        }
    }
}
