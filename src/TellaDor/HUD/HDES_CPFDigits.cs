/*
 * Descriptor for a CPF digit entry form: title text, accept Selectable, a horizontal layout grid,
 * a help group, and the confirm and cancel event names grouped under Events.
 */
using Sirenix.OdinInspector;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_CPFDigits : AbstractHComponentDescriptor
    {
        /// <summary>
        /// Hidden in the inspector, unlike every other field here.
        /// </summary>
        [HideInInspector]
        public HUD_E_CPFDigit lastNumberButton;
        [SerializeField]
        public Text formTitle;
        [SerializeField]
        public Selectable acceptButton;
        [SerializeField]
        public HorizontalLayoutGroup grid;
        [SerializeField]
        public GameObject infoHelpGroup;

        [Category("Events")]
        [SerializeField]
        public string CPFConfirmReadEventName;

        [Category("Events")]
        [SerializeField]
        public string CPFCancelReadEventName;
    }
}
