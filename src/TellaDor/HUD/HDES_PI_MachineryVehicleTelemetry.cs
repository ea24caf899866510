/*
 * Gathers the references a machinery telemetry HUD uses: a root canvas group, common indicator
 * images, RPM and speed sliders, value texts, and one serializable struct per machine family. Each
 * family struct has an Available flag and nests a view struct, with its own Available flag, that
 * pairs part images with float rotation or position bounds and angle texts. Everything is assigned
 * in the Inspector, and nothing here computes or checks values.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_PI_MachineryVehicleTelemetry : AbstractHComponentDescriptor
	{
		/// <summary>
		/// Values saved under the old name RootPanel still load into RootCanvas; removing the
		/// attribute would drop that reference in scenes and prefabs saved before the rename.
		/// </summary>
		[FormerlySerializedAs("RootPanel")]
		public CanvasGroup RootCanvas;

		/// <summary>
		/// Header only adds a label above this field in the Inspector and has no effect at runtime.
		/// </summary>
		[Header("Common Indicators")]
		public Image       BeltImage;
		public Image       TurtleModeImage;
		public Image       RabbitImage;
		public Image       EmergencyLightsImage;
		public Image       HighBeamImage;
		public Image       LowBeamImage;
		public Image       WorkLightsFrontImage;
		public Image       WorkLightsBackImage;
		public Image       RotaryLightsImage;

		public Image FloatingDumpImage;
		public Image BucketLockedImage;
		public Image InputsBlockedImage;
		public Image SwingBlockedImage;
		public Image AguilonModeImage;

		public Slider RPMSlider;
		public Slider SpeedSlider;

		public Text RPMValueText;
		public Text SpeedValueText;
		public Text LoadValueText;
		public Text UnloadValueText;

		/// <summary>
		/// Each panel is a struct held by value, so code that copies one and edits the copy without
		/// assigning it back leaves the serialized data unchanged.
		/// </summary>
		public BackhoeLoaderIndicators        BackhoeLoaderPanel;
		public MachineryExcavatorIndicators   MachineryExcavatorPanel;
		public BulldozerIndicators            BulldozerPanel;
		public WheelLoaderIndicators          WheelLoaderPanel;
		public MotograderIndicators           MotograderPanel;

		[Serializable]
		public struct BackhoeLoaderIndicators
		{
			
			/// <summary>
			/// None of these fields have initializers, so on a newly added component this flag
			/// starts false and the struct's floats start at zero until set in the Inspector.
			/// </summary>
			public Boolean Available;

			public Image WheelLoaderModeImage;
			public Image BackhoeModeImage;

			/// <summary>
			/// Unity serializes the nested view inline, so it appears as a foldout inside this
			/// panel.
			/// </summary>
			public BackhoeLoaderView backhoeLoaderView;

			[Serializable]
			public struct BackhoeLoaderView
			{
				public Boolean Available;

				public Image WLBoomImage;
				/// <summary>
				/// Min and max are independent floats; nothing in this type keeps min below max or
				/// ties them to the image's current rotation.
				/// </summary>
				public float  WLBoomRotationMinValue;
				public float  WLBoomRotationMaxValue;

				public Image WLBucketImage;
				public float WLBucketRotationMinValue;
				public float WLBucketRotationMaxValue;
				public Text  WLBucketAngleText;
				/// <summary>
				/// WLDumpAngle and BLBucketAngle are single values stored beside the min/max pairs,
				/// not ends of a range.
				/// </summary>
				public float WLDumpAngle;

				public Image BLBoomImage;
				public float BLBoomRotationMinValue;
				public float BLBoomRotationMaxValue;

				public Image BLStickImage;
				public float BLStickRotationMinValue;
				public float BLStickRotationMaxValue;

				public Image BLBucketImage;
				public float BLBucketRotationMinValue;
				public float BLBucketRotationMaxValue;
				public Text  BLBucketAngleText;
				public float BLBucketAngle;
			}
		}

		/// <summary>
		/// Holds only the flag and a view struct; all bulldozer images and bounds live in the
		/// nested view.
		/// </summary>
		[Serializable]
		public struct BulldozerIndicators
		{
			public Boolean Available;

			public BulldozerView bulldozerView;

			[Serializable]
			public struct BulldozerView
			{
				public Boolean Available;

				public Image  BoomArmImage;
				public float  BoomRotationMinValue;
				public float  BoomRotationMaxValue;

				/// <summary>
				/// The blade image is paired with bounds named Bucket; Unity stores values by field
				/// name, so renaming them without FormerlySerializedAs loses saved values.
				/// </summary>
				public Image  BladeImage;
				public float  BucketRotationMinValue;
				public float  BucketRotationMaxValue;

				public Image  RipperLiftImage;
				public float  RipperLiftRotationMinValue;
				public float  RipperLiftRotationMaxValue;

				public Image  RipperTiltImage;
				public float  RipperTiltRotationMinValue;
				public float  RipperTiltRotationMaxValue;
			}
		}

		/// <summary>
		/// Mode images sit on the panel itself, while the nested view holds the boom, arm and
		/// bucket images with their bounds.
		/// </summary>
		[Serializable]
		public struct MachineryExcavatorIndicators
		{
			public Boolean Available;

			public Image IdleModeImage;
			public Image EcoModeImage;
			public Image LowSwingVelocityImage;
			public Image BoomPriorityImage;
			public Image SwingPriorityImage;

			public ExcavatorBackhoeView excavatorBackhoeView;

			[Serializable]
			public struct ExcavatorBackhoeView
			{
				public Boolean Available;

				public Image HighViewRotationImage;
				public Text  RotationDegreesValueText;

				public Image BoomImage;
				public float BoomRotationMinValue;
				public float BoomRotationMaxValue;

				public Image ArmImage;
				public float ArmRotationMinValue;
				public float ArmRotationMaxValue;

				public Image RearBucketImage;
				public float BucketRotationMinValue;
				public float BucketRotationMaxValue;
				public float BucketRotationAngle;
				public Text  BucketAngleText;

				/// <summary>
				/// Specification heights are raw floats kept next to RectTransform references and
				/// indicator images; this type does not convert between the two.
				/// </summary>
				public float         BucketHighestHeightInSpecifications;
				public float         BucketLowestHeightInSpecifications;
				public RectTransform BucketHighestPointReference;
				public RectTransform BucketLowestPointReference;
				public Image         BucketHighestPointIndicator;
				public Image         BucketLowestPointIndicator;
				public Image         LengthIndicator;

				public float BucketHighestPointMinValue;
				public float BucketHighestPointMaxValue;
				public Text  BucketHighestPointValueText;
				public Text  BucketLowestPointValueText;

				public float MaxArmLenghtInSpecifications;
				public float LengthMinValue;
				public float LengthMaxValue;
				public Text  LengthValueText;
			}
		}

		/// <summary>
		/// The view mixes rotation bounds with position bounds, the latter used for the moldboard
		/// side shift and the ripper.
		/// </summary>
		[Serializable]
		public struct MotograderIndicators
		{
			public Boolean Available;

			public MotograderView motograderView;

			[Serializable]
			public struct MotograderView
			{
				public Boolean Available;

				public Image  ArticulationImage;
				public float  ArticulationRotationMin;
				public float  ArticulationRotationMax;

				public Image         DrawbarShiftImage;
				public float         DrawbarShiftRotationMin;
				public float         DrawbarShiftRotationMax;
				public RectTransform CircleRotationPivot;

				public Image MoldboardTopImage;
				public float CircleRotationMin;
				public float CircleRotationMax;
				public float MoldboardSideShiftPositionMin;
				public float MoldboardSideShiftPositionMax;

				/// <summary>
				/// Both wheel images share one pair of rotation bounds.
				/// </summary>
				public Image LeftWheelImage;
				public Image RightWheelImage;
				public float WheelRotationMin;
				public float WheelRotationMax;

				public Image MoldboardTipRotationImage;
				public float MoldboardTipRotationMin;
				public float MoldboardTipRotationMax;

				/// <summary>
				/// The three ripper images share a single rotation range and a single position
				/// range.
				/// </summary>
				public Image RipperImage;
				public Image RipperArm1Image;
				public Image RipperArm2Image;
				public float RipperRotationMinValue;
				public float RipperRotationMaxValue;
				public float RipperPositionMinValue;
				public float RipperPositionMaxValue;
			}
		}

		[Serializable]
		public struct WheelLoaderIndicators
		{
			public Boolean Available;

			public WheelLoaderView wheelLoaderView;
			
			[Serializable]
			public struct WheelLoaderView
			{
				public Boolean Available;

				public Image BoomImage;
				public float BoomRotationMinValue;
				public float BoomRotationMaxValue;

				public Image BucketImage;
				public float BucketRotationMinValue;
				public float BucketRotationMaxValue;
				/// <summary>
				/// Unity saves these by their lowercase field names, so renaming them also needs
				/// FormerlySerializedAs to keep existing values.
				/// </summary>
				public Text  bucketAngleText;
				public float rackBackAngle;
				public float maxDumpAngle;
			}
		}
	}
}
