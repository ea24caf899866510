/*
 * Describes a telemetry panel that covers many vehicle families. It has shared header widgets
 * (gear text, blinkers, beams and a root CanvasGroup), one struct field per family, and two
 * consumption panels with toggles. Every family struct begins with an Available bool, which is
 * false until set in the Inspector. Families reuse small building blocks (MainIndicators,
 * MainSliders, OnboardTechnologies, and MainMSIndicators for the mine panel), so each widget
 * layout is described once and embedded by value. Because the panels are structs, copying one into
 * a local copies its fields, and assigning to that copy leaves the descriptor unchanged; the Image
 * and Text references inside still point to the same components.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using DG.Tweening;



namespace TellaDor.HUD {
		public class HDES_PI_VehicleTelemetry : AbstractHComponentDescriptor {

		public Text GearText;

		public Image LeftBlinkerImage;

		public Image RightBlinkerImage;

		public Image MainBeamImage;

		public Image DippedBeamImage;

		/// <summary>
		/// Lets data saved under the name RootPanel still load into this field. A CanvasGroup sets
		/// alpha and interactivity for the whole panel at once.
		/// </summary>
		[FormerlySerializedAs ("RootPanel")]
		public CanvasGroup RootCanvas;

		/// <summary>
		/// One field per vehicle family. Each holds its widgets inline, as a value rather than a
		/// reference.
		/// </summary>
		public CarIndicators CarPanel;

		public TruckIndicators TruckPanel;

		public BusIndicators BusPanel;

		public SnowplowIndicators SnowplowPanel;

		public MotorbikeIndicators MotorbikePanel;

		public PickupIndicators PickupPanel;

		public MineSimIndicators MineSimPanel;

		public ExcavatorIndicators MaqSimExcavatorPanel;

		public DumperIndicators MaqSimDumperPanel;

		/// <summary>
		/// Consumption has two unit readouts, each with its own GameObject panel here and its own
		/// Toggle below.
		/// </summary>
		public GameObject ConsumptionInKmPerLeterPanel;

		public GameObject ConsumptionInLetersPerHundredPanel;

		public Toggle ConsumptionInKmPerLeterToggle;

		public Toggle ConsumptionInLetersPerHundredToggle;

		public LogSimIndicators LogSimPanel;

		/// <summary>
		/// Six-lamp block embedded by the Car, Truck, Bus, Snowplow, Pickup and LogSim panels.
		/// </summary>
		[Serializable]
		public struct MainIndicators {
			public Image WarningImage;
			public Image PositionBeamImage;
			public Image FrontFogImage;
			public Image WiperImage;
			public Image BeltImage;
			public Image BrakeImage;
		}

		/// <summary>
		/// Car panel with pedal toggles, the shared lamp, technology and slider blocks, and four
		/// drive-mode Images. HasPickupFunctions is a second bool that only this struct has.
		/// </summary>
		[Serializable]
		public struct CarIndicators {
			public bool Available;
			public bool HasPickupFunctions;

			public Toggle BrakeToggle;
			public Toggle AcceleratorToggle;
			public Toggle ClutchToggle;

			public MainIndicators BasicIndicatorsImages;
			public OnboardTechnologies OnboardTechnologiesImages;
			public MainSliders BasicSliders;

			public Image DifferentialBlock;
			public Image TwoH;
			public Image FourH;
			public Image FourL;

		}

		/// <summary>
		/// Three Slider and Text pairs, for rotation, RPM and speed. It is embedded by the Car,
		/// Truck, Bus, Motorbike, MineSim and LogSim panels.
		/// </summary>
		[Serializable]
		public struct MainSliders {
			public Slider DegreeRotationSlider;
			public Slider RPMSlider;
			public Slider SpeedSlider;
			public Text DegreeRotationText;
			public Text RPMValueText;
			public Text SpeedValueText;
		}

		/// <summary>
		/// Five Images; ESP and ASR each have a separate Running image beside the base one. It is
		/// embedded by the Car, Truck, Bus, Snowplow, Motorbike and Pickup panels.
		/// </summary>
		[Serializable]
		public struct OnboardTechnologies {
			public Image ESPImage;
			public Image ESPRunningImage;
			public Image ABSImage;
			public Image ASRImage;
			public Image ASRRunningImage;
		}

		/// <summary>
		/// Truck panel with a trailer brake toggle, box and differential lock Images, and a
		/// retarder Text, on top of the shared blocks.
		/// </summary>
		[Serializable]
		public struct TruckIndicators {
			public bool Available;
			public Toggle TrailerBrakeToggle;
			public Toggle BrakeToggle;
			public Toggle AcceleratorToggle;
			public Toggle ClutchToggle;
			public Image OpenningBoxImage;
			public Image DifferentialLockImage;
			public Text RetarderText;
			public MainIndicators BasicIndicatorsImages;
			public OnboardTechnologies OnboardTechnologiesImages;
			public MainSliders BasicSliders;
		}

		/// <summary>
		/// Bus panel laid out like the truck panel, but with door and ramp Images instead of the
		/// trailer brake toggle and box image.
		/// </summary>
		[Serializable]
		public struct BusIndicators {
			public bool Available;
			public Toggle BrakeToggle;
			public Toggle AcceleratorToggle;
			public Toggle ClutchToggle;
			public Image DoorImage;
			public Image RampImage;
			public Text RetarderText;
			public MainIndicators BasicIndicatorsImages;
			public OnboardTechnologies OnboardTechnologiesImages;
			public Image DifferentialLockImage;
			public MainSliders BasicSliders;
		}

		/// <summary>
		/// Snowplow panel that pairs each of four attachment values with a Text and a Slider. It
		/// has no pedal toggles and no MainSliders block.
		/// </summary>
		[Serializable]
		public struct SnowplowIndicators {
			public bool Available;
			public Text ShovelHeightText;
			public Text TurningShovel1Text;
			public Text TurningShovel2Text;
			public Text SaltSpreaderText;
			public Text RetarderText;
			public Slider ShovelHeightSlider;
			public Slider TurningShovel1Slider;
			public Slider TurningShovel2Slider;
			public Slider SaltSpreaderSlider;
			public Image BeaconLightImage;
			public Image FloatingModeImage;
			public Image SpreaderSystemImage;
			public MainIndicators BasicIndicatorsImages;
			public OnboardTechnologies OnboardTechnologiesImages;
			public Image DifferentialLockImage;
		}

		/// <summary>
		/// Motorbike panel that splits braking into back and front toggles. It has no
		/// MainIndicators block.
		/// </summary>
		[Serializable]
		public struct MotorbikeIndicators {
			public bool Available;
			public Toggle BackBrakeToggle;
			public Toggle FrontBrakeToggle;
			public Toggle AcceleratorToggle;
			public Toggle ClutchToggle;
			public Image MotorFailureImage;
			public Image NeutralImage;
			public Image NoFuelImage;
			public OnboardTechnologies OnboardTechnologiesImages;
			public MainSliders BasicSliders;
		}

		/// <summary>
		/// Pickup panel with its own RPM Slider and Text instead of MainSliders, plus pitch and
		/// roll Slider and Text pairs. Its four drive-mode Images repeat those in CarIndicators.
		/// </summary>
		[Serializable]
		public struct PickupIndicators {
			public bool Available;
			public Image RotaryLight;
			public Image DifferentialBlock;
			public Image TwoH;
			public Image FourH;
			public Image FourL;
			public Slider Pitching;
			public Slider Rolling;
			public MainIndicators BasicIndicatorsImages;
			public OnboardTechnologies OnboardTechnologiesImages;
			public Text PitchingValueText;
			public Text RollingValueText;
			public Slider RPMSlider;
			public Text RPMValueText;
		}
		/// <summary>
		/// Mine-vehicle panel that uses the smaller MainMSIndicators block and has no clutch
		/// toggle.
		/// </summary>
		[Serializable]
		public struct MineSimIndicators {
			public bool Available;
			public Toggle BrakeToggle;
			public Toggle AcceleratorToggle;
			public Text RetarderText;
			public MainMSIndicators BasicIndicatorsImages;
			public MainSliders BasicSliders;
		}
		/// <summary>
		/// Excavator panel with status Images, three power-mode and three priority Images, RPM,
		/// speed and load readouts, and two nested attachment structs, each with its own Available
		/// flag.
		/// </summary>
		[Serializable]
		public struct ExcavatorIndicators {
			public bool Available;
			public Image BeltImage;
			public Image OverRunImage;
			public Image TurtleModeImage;
			public Image RabbitImage;
			public Image WorkLightsImage;
			public Image HeavyLoadImage;
			public Image PowerModeEImage;
			public Image PowerModeHPImage;
			public Image PowerModePImage;
			public Image AguilonImage;
			public Image Priority1Image;
			public Image Priority2Image;
			public Image Priority3Image;
			public Slider RPMSlider;
			public Slider SpeedSlider;
			public Text RPMValueText;
			public Text SpeedValueText;
			public Text LoadValueText;
			public Text UnloadValueText;
			public LoadingShovel loadingShovel;
			public Backhoe backhoe;


			/// <summary>
			/// Each moving part pairs an Image with a float min/max range. Bucket heights come as
			/// specification values, RectTransform reference points and indicator Images, next to
			/// Text readouts. All floats are 0 until set, so a range left untouched has zero width.
			/// </summary>
			[Serializable]
			public struct Backhoe {
				public bool Available;

				public Image HighViewRotationImage;
				public Text RotationDegreesValueText;
				public Image PlumeImage;
				public float BoomRotationMinValue;
				public float BoomRotationMaxValue;
				public Image ArmImage;
				public float ArmRotationMinValue;
				public float ArmRotationMaxValue;
				public Image RearBucketImage;
				public float BucketRotationMinValue;
				public float BucketRotationMaxValue;
				public float BucketHighestHeightInSpecifications;
				public float BucketLowestHeightInSpecifications;
				public RectTransform BucketHighestPointReference;
				public RectTransform BucketLowestPointReference;
				public Image BucketHighestPointIndicator;
				public Image BucketLowestPointIndicator;
				public Image LengthIndicator;
				public float BucketHighestPointMinValue;
				public float BucketHighestPointMaxValue;
				public Text BucketHighestPointValueText;
				public Text BucketLowestPointValueText;
				public float MaxArmLenghtInSpecifications;
				public float LengthMinValue;
				public float LengthMaxValue;
				public Text LengthValueText;
			}

			/// <summary>
			/// Same layout as Backhoe, except the bucket range is named RearBucketRotation. It adds
			/// a front bucket Image with its own opening range and Text.
			/// </summary>
			[Serializable]
			public struct LoadingShovel {
				public bool Available;
				public Image HighViewRotationImage;
				public Text RotationDegreesValueText;
				public Image PlumeImage;
				public float BoomRotationMinValue;
				public float BoomRotationMaxValue;
				public Image ArmImage;
				public float ArmRotationMinValue;
				public float ArmRotationMaxValue;
				public Image RearBucketImage;
				public float RearBucketRotationMinValue;
				public float RearBucketRotationMaxValue;
				public Image FrontBucketImage;
				public Text BucketOpeningValueText;
				public float BucketOpeningMinValue;
				public float BucketOpeningMaxValue;
				public float BucketHighestHeightInSpecifications;
				public float BucketLowestHeightInSpecifications;
				public RectTransform BucketHighestPointReference;
				public RectTransform BucketLowestPointReference;
				public Image BucketHighestPointIndicator;
				public Image BucketLowestPointIndicator;
				public Image LengthIndicator;
				public float BucketHighestPointMinValue;
				public float BucketHighestPointMaxValue;
				public Text BucketHighestPointValueText;
				public Text BucketLowestPointValueText;
				public float MaxArmLenghtInSpecifications;
				public float LengthMinValue;
				public float LengthMaxValue;
				public Text LengthValueText;
			}
		}
		/// <summary>
		/// Dumper panel with lamp Images, a gear Text, RPM, speed and load readouts, and bucket
		/// height shown through a reference point, an indicator and a normalized min/max range.
		/// Bucket rotation is shown through a side-view Image with its own range.
		/// </summary>
		[Serializable]
		public struct DumperIndicators {
			public bool Available;
			public Image BeltImage;
			public Image ParkingBrakeImage;
			public Image LoadingBrakeImage;
			public Image CruiseSpeedImage;
			public Image AutoRetarderImage;
			public Image GrillDryerImage;
			public Image WorkLightsImage;
			public Image WarningImage;
			public Image BucketUpImage;
			public Image SpeedLimitImage;
			public Text GearText;
			public Slider RPMSlider;
			public Slider SpeedSlider;
			public Text RPMValueText;
			public Text SpeedValueText;
			public Text LoadValueText;
			public Text UnloadValueText;
			public Image BucketFront;
			public RectTransform BucketHighestPointReference;
			public Image BucketHighestPointIndicator;
			public Text BucketHeightIndicatorValueText;
			public Text BucketMaxHeightIndicatorValueText;
			public float BucketHeightNormalizedMinValue;
			public float BucketHeightNormalizedMaxValue;
			public Image BucketSideView;
			public float BucketRotationMinValue;
			public float BucketRotationMaxValue;
			public Text BucketRotationValueText;
			/// <summary>
			/// Holds bucket height ranges per vehicle. VehicleSpecifications is a class, so copying
			/// an element copies a reference, unlike the structs around it.
			/// </summary>
			public VehicleSpecifications[] DumperSpecifications;
			[Serializable]
			public class VehicleSpecifications {
				/// <summary>
				/// The ConstPopup attribute on this string is given typeof(VehicleDatabase.MenuKey)
				/// as its source type.
				/// </summary>
				[ConstPopup(typeof(VehicleDatabase.MenuKey))]
				public string userVehicleId;
				public float BucketHeightMinValue;
				public float BucketHeightMaxValue;
			}
		}
		/// <summary>
		/// Four-lamp subset of MainIndicators, without PositionBeam and FrontFog. It is used only
		/// by MineSimIndicators.
		/// </summary>
		[Serializable]
		public struct MainMSIndicators {
			public Image WarningImage;
			public Image WiperImage;
			public Image BeltImage;
			public Image BrakeImage;
		}
		/// <summary>
		/// Fork-lift panel that embeds MainIndicators, MainSliders and ForkElements, plus
		/// motion-wheel, work-light, mode and dead-man Images.
		/// </summary>
		[Serializable]
		public struct LogSimIndicators {
			public bool Available;
			public MainIndicators MainIndicators;
			public MainSliders MainSliders;
			public ForkElements ForkElements;
			public Text MotionWheelAngle;
			public Image MotionWheelImage;
			public Image RotaryLightImage;
			public Image TurtleModeImage;
			public Image FrontWorkLights;
			public Image BackWorkLights;
			public Image Mode360Image;
			public Image Mode180Image;
			public Image DeadManImage;

		}

		/// <summary>
		/// Text and Image widgets for lift, tilt, side shift, forward shift and mast, followed by a
		/// Min/Max value pair and a Min/MaxImage pair for each quantity. Forward shift has separate
		/// side and top image ranges, and its side minimum has a second NoMotionWheel variant.
		/// MinMastFillAmount is a single bound, and Image.fillAmount runs from 0 to 1.
		/// </summary>
		[Serializable]
		public struct ForkElements {
			public Text ForkLiftText;
			public Text ForkTiltText;
			public Text SideShiftText;
			public Text LoadsMovedText;
			public Text SideViewForwardShiftText;
			public Text TopViewForwardShiftText;
			public Image ForkSideShiftImage;
			public Image ForkLiftImage;
			public Image ForkTiltImage;
			public Image ForktiltDegreesImage;
			public Image TopViewForwardshiftImage;
			public Image SideViewForwardshiftImage;
			public Image MastImage;
			public float MinForkLiftValue;
			public float MaxForkLiftValue;
			public float MinImageForkLiftValue;
			public float MaxImageForkLiftValue;
			public float MinForkTiltValue;
			public float MaxForkTiltValue;
			public float MinImageForkTiltValue;
			public float MaxImageForkTiltValue;
			public float MinForkSideShiftValue;
			public float MaxForkSideShiftValue;
			public float MinImageForkSideShiftValue;
			public float MaxImageForkSideShiftValue;
			public float MinForkForwardShiftValue;
			public float MaxForkForwardShiftValue;
			public float MinSideImageForkForwardShifttValue;
			public float MinSideImageForkForwardShifttValueNoMotionWheel;
			public float MaxSideImageForkForwardShiftValue;
			public float MinTopImageForkForwardShifttValue;
			public float MaxTopImageForkForwardShiftValue;
			public float MinMastFillAmount;

		}
	}
}
