/*
 * Base for orchestrator plugins. Derived classes call Initialize through the base, then report
 * their outcome through Initialized, Disposed or Failed, and each of these raises the matching
 * event for subscribers. Initialize also stores the HUD message that PrintProgress reuses and
 * reads a load delay from configuration, so DoDelay and PrintProgress need Initialize to have run
 * first. DoDelay shows a progress text, waits out the delay on the coroutine service, then runs a
 * callback.
 */
using System.Collections.Generic;
using Zenject;
using TellaDor.HUD;
using System;

namespace TellaDor.Services.Orchestrator.Plugins
{
    public abstract class BaseOrchestratorPlugin : IOrchestratorPlugin
    {
        [Inject] protected Configuration.IConfiguration globalConfiguration = default;
        [Inject] protected ICoroutineService coroutineService = default;
        [Inject] IGUIService guiService = default;

        /// <summary>
        /// Static, so every plugin instance shares one value; each Initialize overwrites it with
        /// the delay currently configured.
        /// </summary>
        static float DelayTime;

        IHUDMessage progressMessage;

        public event OrchestratorPluginEvent OnPluginInitialized;
        public event OrchestratorPluginEvent OnPluginDisposed;
        public event OrchestratorPluginErrorEvent OnPluginError;

        public virtual void Initialize(IHUDMessage progressMessage)
        {
            this.progressMessage = progressMessage;
            DelayTime = GetLoadDelayTime();
        }

        protected void Initialized()
        {
            if (OnPluginInitialized.IsNotNull()) { OnPluginInitialized(this); }
        }

        protected void Disposed()
        {
            if (OnPluginDisposed.IsNotNull()) { OnPluginDisposed(this); }
        }

        protected void Failed(int errorCode, string reason)
        {
            if (OnPluginError.IsNotNull()) { OnPluginError(OrchestratorReason.PluginFailed, errorCode, reason); }
        }

        protected void DoDelay(string message, Action actionAfterDelay)
        {
            coroutineService.StartCoroutine(this, DelayCall(message, actionAfterDelay));
        }

        private IEnumerator<float> DelayCall(string message, Action actionAfterDelay)
        {
            PrintProgress(message);
            yield return CoroutineUtils.WaitForSeconds(DelayTime);
            actionAfterDelay();
        }

        /// <summary>
        /// The value is read as an int because delayTime is declared with the literal 0, then
        /// widened to float seconds: a configured 2 gives a 2-second wait. Any exception while
        /// reading falls back to 0, which means no wait.
        /// </summary>
        protected float GetLoadDelayTime()
        {
            var delayTime = 0;
            try
            {
                globalConfiguration.TryGetValue("Configuration_Load_Delay", out delayTime);
            }
            catch (Exception)
            {
                delayTime = 0; 
            }
            return delayTime;
        }


        protected virtual string LogTag()
        {
            return this.GetType().ToString();
        }

        #region LOGGING

        /// <summary>
        /// The tag is prepended with no separator, so the message text follows straight after the
        /// full type name.
        /// </summary>
        protected void Log(string message) { UnityEngine.Debug.Log(LogTag() + message); }
        protected void LogWarning(string message) { UnityEngine.Debug.LogWarning(LogTag() + message); }
        protected void LogError(string message) { UnityEngine.Debug.LogError(LogTag() + message); }

        #endregion

        #region Printing

        /// <summary>
        /// Overwrites the text of the one HUD message stored at Initialize and passes that same
        /// object to the GUI service on every call.
        /// </summary>
        protected void PrintProgress(string progress)
        {
            progressMessage.message = progress;
            guiService.ShowMessage(progressMessage);
        }

        #endregion

        #region Disposing
        public abstract void Dispose();

        #endregion
    }
}
