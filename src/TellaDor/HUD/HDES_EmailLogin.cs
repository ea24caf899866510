/*
 * Descriptor for an email login form: input field, user text, accept Selectable, help group, the
 * incorrect format message and the FSM event name used for accept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_EmailLogin : AbstractHComponentDescriptor
    {
        [SerializeField]
        public InputField EmailInputField;
        [SerializeField]
        public Text UserText;
        [SerializeField]
        public Selectable AcceptButton;
        [SerializeField]
        public GameObject InfoHelpGroup;
        [SerializeField]
        public Text IncorrectEmailFormat;
        [SerializeField]
        public string FsmAcceptEvent;
    }
}
