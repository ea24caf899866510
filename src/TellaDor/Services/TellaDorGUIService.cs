/*
 * Abstract base for GUI state-machine services. It turns the initialization callback into the
 * OnServiceReady or OnServiceFailed event and forwards GUI messages to the event hub. It also
 * offers splash-screen and monitor-logo helpers, and subclasses supply the splash screen name.
 */
using System;
using TellaDor.Factories;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public abstract class TellaDorGUIService : AbstractStateMachineGUIService
    {
        public static Color DefaultBlue = new Color(0f, 0.670588235f, 1f, 1f);

        [Inject]
        protected IPOFactory _poFactory;

        public abstract string GetSplashScreenName();

        public override event ServiceReady OnServiceReady;
        public override event ServiceInitializationFailed OnServiceFailed;

        protected override void InitializationCallback(bool result, int groupCode, int errorCode, string resultMessage)
        {
            // Only success sets the ready flag. On failure, the group and error codes are passed
            // on unchanged.
            if (result)
            {
                _IsServiceReady = true;
                if (this.OnServiceReady != null)
                    OnServiceReady(this);
            }
            else
            {
                if (this.OnServiceFailed != null)
                    OnServiceFailed(this, groupCode, errorCode, resultMessage);
            }
        }

        public override GameObject GetUIRoot()
        {
            return gameObject;
        }

        public override void NotifyEventMessage(IGUIServiceMessage guiMessage)
        {
            this._eventHUB.Publish(guiMessage);
        }

        protected override void OnDisable()
        {
            // Disabling the service unloads unused assets and forces a garbage collection.
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        public void CreateSplashScreen(Sprite logoTex)
        {
            // The sprite is not used; only the screen named by the subclass is shown.
            ChangeScreen(GetSplashScreenName());
        }

        public void SetMonitorsLogo(Sprite logoTex)
        {
            foreach (HUDMonitor monitor in this.Monitors)
            {
                // Every monitor except the main one receives the logo.
                if (this.m_MainMonitor != monitor)
                    monitor.setLogo(logoTex);
            }                
        }

        public void GetLogo()
        {
        }
    }
}
