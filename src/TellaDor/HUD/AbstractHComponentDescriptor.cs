using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base for the HUD descriptors (HDES_*): a MonoBehaviour placed in a screen prefab that only
    /// holds references to the UI elements of one panel. The screen looks its type up in the
    /// descriptorsToComponents map and adds the matching HCOM_* components to the same object,
    /// which read these references. The nested types are the gauge parts shared by the
    /// descriptors.
    /// </summary>
    public abstract class AbstractHComponentDescriptor : MonoBehaviour, IHComponentDescriptor
    {
        /// <summary>
        /// Panel that holds the whole component. When it is not set, the descriptor's own
        /// RectTransform is used.
        /// </summary>
        [SerializeField] protected RectTransform _RootPanel;

        /// <summary>
        /// Category header of instructor panels; null on the panels that have none.
        /// </summary>
        [SerializeField] protected InstructorCategoryComponent _CategoryComponent;

        public GameObject SelectedGUIElement { get; set; }
        public GameObject PreviousGUIElement { get; set; }

        public RectTransform RootPanel
        {
            get
            {
                if (_RootPanel != null)
                    return _RootPanel;

                return transform as RectTransform;
            }
        }

        public InstructorCategoryComponent CategoryComponent
        {
            get { return _CategoryComponent; }
        }

        /// <summary>
        /// Foldable category of an instructor panel: its button folds or unfolds the options, and
        /// the arrow sprite turns to show the state.
        /// </summary>
        [Serializable]
        public class InstructorCategoryComponent
        {
            public Button CategoryButton;
            public List<GameObject> CategoryOptions = new List<GameObject>();
            public Image OpeningSprite;
        }

        /// <summary>
        /// Dial needle: the value range MinValue..MaxValue maps linearly onto the pivot's z
        /// rotation MinValueRotation..MaxValueRotation. A Velocity of 0 lets the handler use its
        /// own speed.
        /// </summary>
        [Serializable]
        public class Needle
        {
            public Transform Pivot;
            public float MinValue;
            public float MaxValue;
            public float MinValueRotation;
            public float MaxValueRotation;
            public float Velocity;
        }

        /// <summary>
        /// Segmented bar: the segments light in order as the value goes from MinValue to MaxValue.
        /// </summary>
        [Serializable]
        public class Bar
        {
            public float MinValue;
            public float MaxValue;
            public Image[] BarComponents;
        }

        /// <summary>
        /// Images lit one after another, e.g. the steps of a fuel or temperature scale.
        /// </summary>
        [Serializable]
        public class ImagesArray
        {
            public Image[] totalImages;
        }

        /// <summary>
        /// Value and units texts of a numeric display, e.g. "120" and "KM/H".
        /// </summary>
        [Serializable]
        public class UnitsDisplay
        {
            public TMP_Text ValueText;
            public TMP_Text UnitsText;
        }

        /// <summary>
        /// Gear readout on a TextMeshPro text, with the short and long arrows that tell the two
        /// gears sharing one number apart.
        /// </summary>
        [Serializable]
        public class LedGearTMPText
        {
            public TMP_Text Gear;
            public Image ShortGearArrow;
            public Image LongGearArrow;
        }

        /// <summary>
        /// Gear readout on a UI text, with the arrows of the short and long ranges.
        /// </summary>
        [Serializable]
        public class LedGearText
        {
            public Text Gear;
            public Image ShortGearArrow;
            public Image LongGearArrow;
        }

        /// <summary>
        /// LED digits of a percentage: one text per figure 0-9 for each place.
        /// </summary>
        [Serializable]
        public class Percent
        {
            public Text[] NumbersUnit;
            public Text[] NumbersTen;
            public Text[] NumbersHundred;
        }

        /// <summary>
        /// LED digits of a tonnage, up to thousands.
        /// </summary>
        [Serializable]
        public class TonsCargo
        {
            public Text[] NumbersUnit;
            public Text[] NumbersTen;
            public Text[] NumbersHundred;
            public Text[] NumbersUnitThousand;
        }

        /// <summary>
        /// LED speed readout of the loaders: two digits and the km/h sign.
        /// </summary>
        [Serializable]
        public class LedLoaderVelocimeter
        {
            public Image[] NumbersUnit;
            public Image[] NumbersTen;
            public Image KmhIndicator;
        }

        /// <summary>
        /// LED RPM readout of the loaders: four digits, the decimal point and the RPM sign.
        /// </summary>
        [Serializable]
        public class LedLoaderTachometer
        {
            public Image[] NumbersUnit;
            public Image[] NumbersTen;
            public Image[] NumbersHundred;
            public Image[] NumbersUnitThousand;
            public Image Point;
            public Image RPMIndicator;
        }

        /// <summary>
        /// Odometer of the bikes: rolling sliders for the last three places and LED digits up to
        /// thousands.
        /// </summary>
        [Serializable]
        public class LedBikeKilometer
        {
            public RectTransform UnitSlider;
            public RectTransform TenSlider;
            public RectTransform HundredSlider;
            public Image[] NumbersUnit;
            public Image[] NumbersTen;
            public Image[] NumbersHundred;
            public Image[] NumbersUnitThousand;
        }

        /// <summary>
        /// Bike odometer with digits up to hundreds of thousands.
        /// </summary>
        [Serializable]
        public class LedExtendedBikeKilometer : LedBikeKilometer
        {
            public Image[] NumbersTenThousand;
            public Image[] NumbersHundredThousand;
        }

        /// <summary>
        /// LED kilometre readout of the loader panel.
        /// </summary>
        [Serializable]
        public class LedKilometer
        {
        }

        /// <summary>
        /// LED timer of the loader panel.
        /// </summary>
        [Serializable]
        public class ArrayLedTimer
        {
        }

        /// <summary>
        /// Images of one vehicle type on the vehicle type panel.
        /// </summary>
        [Serializable]
        public class VehicleGroup
        {
        }
    }
}
