/*
 * Extends the CPF digit component by creating its digit widgets at runtime from the CPFDigit
 * prefab, as many as the Product_CPFDigits setting gives. ShowComponent starts PopulateScreen,
 * which removes old digits and then adds one digit per frame, and ShowInfoIcon, which reveals the
 * help group five seconds later; base.ShowComponent then runs at once. The digits are chained left
 * to right through rightButton, and focus is kept on the first digit while the row is built.
 */
using System.Collections;
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.HUD.DataObject;
using UnityEngine;
using Zenject;
using TellaDor.Services;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_DinamicCpfDigits : HCOM_CPFDigits
    {
        [Inject] 
        private IConfiguration _configuration;
        [Inject]
        private IInputService input = null;
        
        IHComponentDescriptor _descriptor;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            this._screen = screen;
            _descriptor = descriptor;
            
            _descriptorCpfDigits.infoHelpGroup.GetComponent<CanvasGroup>().alpha = 0;

        }

        public override void ShowComponent(object screenData)
        {
            StartCoroutine(PopulateScreen(_screen, _descriptor));
            StartCoroutine(ShowInfoIcon());
            
            // This runs before PopulateScreen resumes, so when at least one digit is made, the
            // descriptor's read event, set on the last digit, replaces the one taken from the
            // screen data.
            base.ShowComponent(screenData);
        }

        IEnumerator ShowInfoIcon()
        {
            yield return new WaitForSeconds(5f);
            _descriptorCpfDigits.infoHelpGroup.GetComponent<CanvasGroup>().alpha = 1;
        }
        
        IEnumerator PopulateScreen(IHScreen screen, IHComponentDescriptor descriptor)
        {
            _descriptorCpfDigits = descriptor as HDES_CPFDigits;
            
            Transform button_group_cpf = _descriptorCpfDigits.grid.transform;

            if (button_group_cpf.childCount > 0)
            {
                for (int i = button_group_cpf.childCount - 1; i >= 0; i--)
                {
                    HUDTools.Destroy(button_group_cpf.GetChild(i).gameObject);
                }
            }
            // The digits of an earlier show are dropped with their objects, so GetCPF reads only
            // the new ones.
            hudElements.Clear();
            
            yield return new WaitForEndOfFrame();
            
            int nrParams;
            _configuration.TryGetValue("Product_CPFDigits", out nrParams);

            //storing first button for resetting focus to this button
            Button firstButton = null;

            HUD_E_CPFDigit lastCreatedButton = null;

            // With nrParams zero or less, no digit is made and focus is not set.
            for (int i = 1; i <= nrParams; i++)
            {
                // If the prefab cannot be loaded, this iteration creates nothing but still waits a
                // frame.
                var prefab = Resources.Load<GameObject>("CPFDigit");

                if (prefab != null && _descriptorCpfDigits != null)
                {
                    var digitInstance = HUDTools.AddChild(_descriptorCpfDigits.grid.gameObject, prefab);
                    digitInstance.name = "Digit_" + i;

                    var numberButtonObj = digitInstance.transform.Find("Button").gameObject;

                    var cpfDigit = numberButtonObj.GetComponent<HUD_E_CPFDigit>();
                    cpfDigit.Init(input);
                    
                    var hWidget = numberButtonObj.GetComponent<HWidget>();
                    var button = numberButtonObj.GetComponent<Button>();

                    if (i == 1) firstButton = button;

                    hWidget.ParentComponent = this;

                    hudElements.Add(hWidget);
                    
                    if (i == nrParams)
                    {
                        _fsmCpfReadEvent = _descriptorCpfDigits.CPFConfirmReadEventName;
                    }

                    // Each new digit becomes the rightButton of the previous one; with three
                    // digits, Digit_1 points to Digit_2 and Digit_2 points to Digit_3.
                    if (ObjectUtil.IsNotNull(lastCreatedButton))
                    {
                        lastCreatedButton.rightButton = numberButtonObj;
                    }

                    lastCreatedButton = cpfDigit;

                }
                
                yield return new WaitForEndOfFrame();
                // Runs after every digit, so layout and focus are reset to the first digit as the
                // row grows.
                if (firstButton != null)
                {
                    screen.firstSelectableObject = firstButton.gameObject;
                    _descriptorCpfDigits.grid.SetLayoutHorizontal();
                    _descriptorCpfDigits.grid.SetLayoutVertical();
                    UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(firstButton.gameObject);
                }
            }
        }
    }
}
