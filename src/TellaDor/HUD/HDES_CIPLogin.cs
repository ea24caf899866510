/*
 * Descriptor for a CIP login form: the input field, user label, accept Selectable, help group,
 * incorrect format text and the FSM event name used for accept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_CIPLogin : AbstractHComponentDescriptor
    {
        [SerializeField]
        public InputField CIPInputField;
        [SerializeField]
        public Text UserText;
        [SerializeField]
        public Selectable AcceptButton;
        [SerializeField]
        public GameObject InfoHelpGroup;
        [SerializeField]
        public string FsmAcceptEvent;
        [SerializeField]
        public Text IncorrectCIPFormat;
    }
}
