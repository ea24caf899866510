/*
 * Results screen descriptor: title texts, two levels that each have a grid and a menu object,
 * accept and back selectables, a time bar, and four Images named for the digits of minutes and
 * seconds.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_Results : AbstractHComponentDescriptor
    {
        public Text SubtittleText;
        public Text TittleText;

        public VerticalLayoutGroup GridLevel1;
        public VerticalLayoutGroup GridLevel2;

        public GameObject MenuLevel1;
        public GameObject MenuLevel2;

        public Selectable AcceptButton;
        public Selectable BackButton;

        public Image TimeBar;
        public Image TenMinute;
        public Image UnitMinute;
        public Image TenSecond;
        public Image UnitSecond;
    }
}
