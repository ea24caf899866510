/*
 * Holds two light controllers. The first is a panel handler that adds front and back work-light
 * indicators on top of MSPLightsHandler; it registers both sprites, subscribes them to the data
 * bus and redraws them from bus values or from a forced state. The second is a plain class that
 * drives the automatic inflation lights by switching Image.enabled on the descriptor's images. It
 * remembers the pilot's pressure, load and stand-by choices so SetInitialValues can light them
 * again, with trail, empty and long as the defaults.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class BDZPLightsHandler : MSPLightsHandler
    {
        private HDES_BDZP_Lights _descLights;

        /// <summary>
        /// The lights descriptor comes from a component on the same object rather than from the
        /// descriptor argument. It is fetched before base initialization so that InitDict and the
        /// bus subscriptions can use it.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descLights = GetComponent<HDES_BDZP_Lights>();

            base.InitializeComponent(screen, descriptor);
        }

        protected override void InitDict()
        {
            base.InitDict();
            AddSprite(DataBusKey.FrontWorkLights, _descLights.FrontLights);
            AddSprite(DataBusKey.BackWorkLights, _descLights.BackLights);
        }

        protected override void SubscribeToBus()
        {
            base.SubscribeToBus();
            databus.SubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            databus.SubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
        }

        protected override void UnsubscribeToBus()
        {
            base.UnsubscribeToBus();
            databus.UnsubscribeOnChangeValue(DataBusKey.FrontWorkLights, ApplyOnPanel);
            databus.UnsubscribeOnChangeValue(DataBusKey.BackWorkLights, ApplyOnPanel);
        }

        /// <summary>
        /// Each light follows its current bus value, and state is passed to GetValue as the
        /// fallback.
        /// </summary>
        protected override void DisplayIndicators(bool state)
        {
            SetActive(_descLights.FrontLights, this.GetValue(DataBusKey.FrontWorkLights, state));
            SetActive(_descLights.BackLights, this.GetValue(DataBusKey.BackWorkLights, state));
        }

        /// <summary>
        /// Sets both lights to state without reading the bus.
        /// </summary>
        protected override void ForceDisplayIndicators(bool state)
        {
            SetActive(_descLights.FrontLights, state);
            SetActive(_descLights.BackLights, state);
        }
    }


    //Abstracción del sistema
    public class AutomaticInflationHandler
    {
        HDES_LMVAutomaticInflation _descriptor;

        //Control del piloto sobre el sistema
        private Image pressureSelected;
        /// <summary>
        /// Each selection stays null until its Change method runs; while it is null,
        /// SetInitialValues falls back to a default light.
        /// </summary>
        private Image standByTypeSelected;
        private Image loadSelected;

        public AutomaticInflationHandler(HDES_LMVAutomaticInflation descriptor)
        {
            _descriptor = descriptor;
        }
        /// <summary>
        /// Enables every image in the descriptor's lights collection; LightsOffIgnition disables
        /// the same set.
        /// </summary>
        public void LightsOnIgnition()
        {
            foreach (Image image in _descriptor.lights)
                image.enabled = true;
        }
        public void LightsOffIgnition()
        {
            foreach (Image image in _descriptor.lights)
                image.enabled = false;
        }

        /// <summary>
        /// Only turns lights on, so lights left from an earlier selection in the same group are not
        /// switched off here.
        /// </summary>
        public void SetInitialValues()
        {
            _descriptor.inflationOnLight.enabled = true;
            if (pressureSelected == null)
                _descriptor.trailLight.enabled = true; // Trail por defecto
            else
                pressureSelected.enabled = true;

            if (loadSelected == null)
                _descriptor.emptyLight.enabled = true;
            else
                loadSelected.enabled = true;

            if (standByTypeSelected == null)
                _descriptor.longLight.enabled = true;
            else
                standByTypeSelected.enabled = true;
        }

        /// <summary>
        /// Only records the choice; the light appears on the next PressureSelectedOn or
        /// SetInitialValues. The float is compared exactly, so a value such as 1.5 or 4 matches no
        /// case and keeps the previous selection.
        /// </summary>
        public void ChangePressure(float pressureID)
        {
            switch (pressureID)
            {
                case 0:
                    pressureSelected = _descriptor.roadLight;
                    break;
                case 1:
                    pressureSelected = _descriptor.trailLight;
                    break;
                case 2:
                    pressureSelected = _descriptor.sandLight;
                    break;
                case 3:
                    pressureSelected = _descriptor.criticLight;
                    break;
            }
        }

        /// <summary>
        /// Switches the pair at once and records the lit one so SetInitialValues can restore it;
        /// ChangeStandBy does the same for the long and short lights.
        /// </summary>
        public void ChangeInflationLoad(bool load)
        {
            if (load == false)
            {
                _descriptor.loadLight.enabled = false;
                _descriptor.emptyLight.enabled = true;
                loadSelected = _descriptor.emptyLight;
            }
            else
            {
                _descriptor.loadLight.enabled = true;
                _descriptor.emptyLight.enabled = false;
                loadSelected = _descriptor.loadLight;
            }
        }

        public void ChangeStandBy(bool standBy)
        {
            if (standBy == false)
            {
                _descriptor.longLight.enabled = true;
                _descriptor.shortLight.enabled = false;
                standByTypeSelected = _descriptor.longLight;
            }
            else
            {
                _descriptor.longLight.enabled = false;
                _descriptor.shortLight.enabled = true;
                standByTypeSelected = _descriptor.shortLight;
            }
        }

        public void AllPressuresOff()
        {
            _descriptor.criticLight.enabled = false;
            _descriptor.sandLight.enabled = false;
            _descriptor.trailLight.enabled = false;
            _descriptor.roadLight.enabled = false;
        }

        public void PressureSelectedOn()
        {
            if (pressureSelected != null)
                pressureSelected.enabled = true;
        }

        /// <summary>
        /// Does nothing until ChangePressure has picked a light, so the default trail light lit by
        /// SetInitialValues is not switched off here; AllPressuresOff clears it.
        /// </summary>
        public void PressureSelectedOff()
        {
            if (pressureSelected != null)
                pressureSelected.enabled = false;
        }

        /// <summary>
        /// The speed and burst lights are optional in the descriptor, and a missing one is skipped.
        /// </summary>
        public void SpeedLedOn(bool enable)
        {
            if(_descriptor.speedLight != null)
                _descriptor.speedLight.enabled = enable;
        }

        public void BurstLedOn(bool enable)
        {
            if (_descriptor.burstLight != null)
                _descriptor.burstLight.enabled = enable;
        }
    }
}
