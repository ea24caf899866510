/*
 * Descriptor for a results parameter detail panel: a root object, header, scene and exercise time
 * texts, the parameter's title, description and two sprites, and an Image and Text each for
 * efficiency and security errors.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HDES_ResultsParamDescription : AbstractHComponentDescriptor
    {
        public GameObject DescriptionRoot;
        public Text DescriptionRowHeaderLabel;
        public Text DescriptionsRowSceneText;
        public Text DescriptionsRowExerciseTimeText;

        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamSprite;
        public Image ParamMiniSprite;

        public Image EfficiencyErrorImage;
        public Image SecurityErrorImage;

        public Text EfficiencyErrorText;
        public Text SecurityErrorText;
    }
}
