/*
 * MonoBehaviour holding a parameter's value, title and icon widgets.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_InfoParam : MonoBehaviour
    {
        /// <summary>
        /// The field is private but serialized, so other classes can change it only through
        /// SetParamValue.
        /// </summary>
        [SerializeField] Text m_value;
        public Text m_Title;
        public Image m_Icon;
       
        public void SetParamValue(string valuestr)
        {
            // With no value Text assigned, the call does nothing.
            if (m_value != null)
                m_value.text = valuestr;
        }
    }
}
