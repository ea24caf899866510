/*
 * Collects digit widgets into a CPF string and hands it to two PlayMaker FSMs, one for the
 * simulator and one for login. The injected method fetches both FSMs, and InitializeComponent
 * gathers the digit buttons into hudElements. ShowComponent takes the event name and variable name
 * from the screen data and registers HandleCPF on the accept button. HandleCPF writes the string
 * built by GetCPF into the login FSM's string variable, sends the read event to both FSMs and then
 * unregisters itself, so ShowComponent must run again before another click does anything.
 */
using System;
using TellaDor.HUD.DataObject;
using Zenject;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_CPFDigits : AbstractHComponent
    {
        [Inject] private FsmFactory _playmakerFSMGameObject;
        [Inject]
        private ILocalizationService _localization;
        
        protected string _fsmCpfReadEvent;
        protected string _fsmCpfCancelEvent;
        protected HDES_CPFDigits _descriptorCpfDigits;
        private string _cpfStringContainer;
        private PlayMakerFSM simulatorFsm;
        private PlayMakerFSM loginFsm;
        
        /// <summary>
        /// Zenject calls this after field injection, so the factory field is already set here.
        /// </summary>
        [Inject]
        void ResolveDependencies()
        {
            simulatorFsm = _playmakerFSMGameObject.GetSimulatorFsm().GetComponent<PlayMakerFSM>();
            loginFsm = _playmakerFSMGameObject.GetLoginFsm().GetComponent<PlayMakerFSM>();
        }
        
        /// <summary>
        /// Looks up children Digit1/Button to Digit11/Button (i runs 1 to 11), skipping any missing
        /// child or any child without an HWidget.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            _descriptorCpfDigits = descriptor as HDES_CPFDigits;

            for (int i = 1; i < 12; i++)
            {
                var childButton = transform.Find("Digit" + i + "/Button");
                if (childButton == null)
                    continue;

                var hWidget = childButton.GetComponent<HWidget>();
                if (hWidget == null)
                    continue;
                hWidget.ParentComponent = this;
                hudElements.Add(hWidget);
            }

            _descriptorCpfDigits.acceptButton.GetComponent<Button>().onClick.AddListener(HandleCPF);

        }

        public void CancelCPF()
        {
            if (simulatorFsm != null && loginFsm != null)
            {
                simulatorFsm.SendEvent(_fsmCpfCancelEvent);
                loginFsm.SendEvent(_fsmCpfCancelEvent);
            }
        }

        public void HandleCPF()
        {
            var cpf = GetCPF();

            Debug.Log("CPF Confirmado");
                
            if (simulatorFsm != null && loginFsm != null)
            {
                // The variable name comes from ShowComponent; if no variable of that name exists,
                // the events are still sent.
                var cpfStringContainer = loginFsm.Fsm.Variables.FindFsmString(_cpfStringContainer);
                if (cpfStringContainer != null)
                {
                    cpfStringContainer.Value = cpf;
                }
                
                simulatorFsm.SendEvent(_fsmCpfReadEvent);
                loginFsm.SendEvent(_fsmCpfReadEvent);
                _descriptorCpfDigits.acceptButton.GetComponent<Button>().onClick.RemoveListener(HandleCPF);
            }
        }
        
        internal void GoToAcceptButton()
        {
            UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(_descriptorCpfDigits.acceptButton.gameObject);
        }

        public string GetCPF()
        {
            string s = String.Empty;
            foreach (var hw in hudElements)
            {
                // The type check is exact, so subclasses of HUD_E_CPFDigit are left out; digits 5,
                // 0, 7 in that order yield "507".
                if (hw.GetType() == typeof(HUD_E_CPFDigit))
                    s += ((HUD_E_CPFDigit) hw).number;
            }

            return s;
        }
        
        public void ResetCPF()
        {
            Debug.Log("Reset CPF");
            
            foreach (var hw in hudElements)
            {
                if (hw.GetType() == typeof(HUD_E_CPFDigit))
                    ((HUD_E_CPFDigit) hw).number = 0;
            }
        }

        public override void ShowComponent(object screenData)
        {
            // A null screen data keeps the earlier event name, variable name and title.
            var cpfScreenData = (CPFScreenData) screenData;
            var acceptButton = _descriptorCpfDigits.acceptButton.GetComponent<Button>();
            // Removing first keeps a single registration, covering both the one added in
            // InitializeComponent and any earlier show.
            acceptButton.onClick.RemoveListener(HandleCPF);
            acceptButton.onClick.AddListener(HandleCPF);
            if (cpfScreenData != null)
            {
                _fsmCpfReadEvent = cpfScreenData.CpfReadFsmEventName;
                _cpfStringContainer = cpfScreenData.CpfStringContainer;
                    
                _descriptorCpfDigits.formTitle.text = _localization.Get(cpfScreenData.IsStudent ? "Locution_2054" : "Locution_2053");
            }
        }
    }
}
