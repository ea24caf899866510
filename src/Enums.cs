/*
 * Declares shared enums, a few small interfaces and one serializable struct, with no logic of its
 * own. Several enums use distinct bit values, and their "All", "Default" or mask members are
 * bitwise ORs of the others. GROUP_TAGS mixes explicit and implicit numbering, so the position of
 * each member decides its integer value.
 */
using System;
using UnityEngine;

public enum Ak3DSpatializationMode
{
	AK_SpatializationMode_None,
	AK_SpatializationMode_PositionOnly,
	AK_SpatializationMode_PositionAndOrientation
}

public enum AkActionOnEventType
{
	AkActionOnEventType_Stop,
	AkActionOnEventType_Pause,
	AkActionOnEventType_Resume,
	AkActionOnEventType_Break,
	AkActionOnEventType_ReleaseEnvelope
}

public enum AkAudioAPI
{
	/// <summary>
	/// Each API has its own bit, so values can be combined; AkAPI_Default is 7, which is 1 | 2 | 4,
	/// all three APIs at once.
	/// </summary>
	AkAPI_Wasapi = 1,
	AkAPI_XAudio2 = 2,
	AkAPI_DirectSound = 4,
	AkAPI_Default = 7
}

public enum AkAudioDeviceState
{
	AkDeviceState_Active = 1,
	AkDeviceState_Disabled = 2,
	AkDeviceState_NotPresent = 4,
	AkDeviceState_Unplugged = 8,
	/// <summary>
	/// AkDeviceState_All is 0xF, which is 1 | 2 | 4 | 8, the OR of every state above it.
	/// </summary>
	AkDeviceState_All = 0xF
}

public enum AkBankContent
{
	AkBankContent_StructureOnly,
	AkBankContent_All
}

public enum AkBusHierarchyFlags
{
	AkBusHierarchy_Primary = 1,
	AkBusHierarchy_Secondary = 2,
	AkBusHierarchy_IsMaster = 0x80
}

public enum AkChannelConfigType
{
	AK_ChannelConfigType_Anonymous,
	AK_ChannelConfigType_Standard,
	AK_ChannelConfigType_Ambisonic
}

public enum AkChannelOrdering
{
	ChannelOrdering_Standard,
	ChannelOrdering_RunTime
}

public enum AkConnectionType
{
	ConnectionType_Direct,
	ConnectionType_GameDefSend,
	ConnectionType_UserDefSend
}

public enum AkDiffractionFlags
{
	DiffractionFlags_UseBuiltInParam = 1,
	DiffractionFlags_UseObstruction = 2,
	DiffractionFlags_CalcEmitterVirtualPosition = 8,
	/// <summary>
	/// 0xB is 1 | 2 | 8, the OR of the three flags above.
	/// </summary>
	DefaultDiffractionFlags = 0xB
}

public enum AkDynamicSequenceType
{
	DynamicSequenceType_SampleAccurate,
	DynamicSequenceType_NormalTransition
}

public enum AkGroupType
{
	AkGroupType_Switch,
	AkGroupType_State
}

public enum AkMemPoolAttributes
{
	AkNoAlloc,
	AkMalloc,
	AkVirtualAlloc,
	/// <summary>
	/// AkAllocMask = 3 covers the low two bits that hold AkNoAlloc (0), AkMalloc (1) and
	/// AkVirtualAlloc (2). AkBlockMgmtMask has the same value 8 as AkFixedSizeBlocksMode, so the
	/// two names compare equal.
	/// </summary>
	AkAllocMask = 3,
	AkFixedSizeBlocksMode = 8,
	AkBlockMgmtMask = 8
}

public enum AkMeteringFlags
{
	AK_NoMetering,
	AK_EnableBusMeter_Peak = 1,
	AK_EnableBusMeter_TruePeak = 2,
	AK_EnableBusMeter_RMS = 4,
	AK_EnableBusMeter_KPower = 0x10
}

public enum AkMonitorErrorLevel
{
	ErrorLevel_Message = 1,
	ErrorLevel_Error = 2,
	/// <summary>
	/// ErrorLevel_All is 3, the OR of Message (1) and Error (2).
	/// </summary>
	ErrorLevel_All = 3
}

public enum AkMultiPositionType
{
	MultiPositionType_SingleSource,
	MultiPositionType_MultiSources,
	MultiPositionType_MultiDirections
}

public enum AkPannerType
{
	Ak2D,
	Ak3D
}

public enum AkPanningRule
{
	AkPanningRule_Speakers,
	AkPanningRule_Headphones
}

public enum AkPositionSourceType
{
	AkUserDef,
	AkGameDef
}

public enum AkPreparationType
{
	Preparation_Load,
	Preparation_Unload,
	Preparation_LoadAndDecode
}

public enum AkQueryRTPCValue
{
	RTPCValue_Default,
	RTPCValue_Global,
	RTPCValue_GameObject,
	RTPCValue_PlayingID,
	RTPCValue_Unavailable
}

public enum AkSourceChannelOrdering
{
	SourceChannelOrdering_Standard,
	SourceChannelOrdering_Film,
	SourceChannelOrdering_FuMa
}

public enum BACKGROUND_LAYERS
{
	LAYER_LINES = 1
}

public enum BackgroundStates
{
	Active,
	Passive,
	Blank
}

public enum BreathalyzerLevel
{
	NONE,
	LOW,
	MEDIUM,
	HIGH
}

public enum CargoType
{
	SAND,
	ROCK
}

public interface DeformableTerrainsCargoManager
{
	bool IsInRightZone();

	bool IsUnloading { get; }

	bool IsUnloadingAtSafeHeight();
}

/// <summary>
/// Groups a value range, a rotation range and the UI Image used as the bar mask;
/// [System.Serializable] lets Unity store and edit these fields when the struct is a field of a
/// serialized object.
/// </summary>
[System.Serializable]
public struct FilledBar
{
	public float MinValue;
	public float MaxValue;
	public float MinRotationValue;
	public float MaxRotationValue;
	public UnityEngine.UI.Image BarMask;
}

public enum GenderEnum
{
	MALE,
	FEMALE
}

internal interface IAssetManagerContainer {
    int AddOrModify(string name, string guid, Vector3 position, Vector3 rotation, Vector3 scale, bool enabled);
    void AddObject(GameObject gameObject);
}

public interface ICeilingDetector
{
	event Action<bool> OnCeilingChanged;

	bool IsIn();

	bool IsOut();
}

public interface IChains
{
	MeshRenderer[] GetVisualLeft { get; }

	MeshRenderer[] GetVisualRight { get; }

	GameObject GetSplashCollider { get; }

	bool EnabledChains { get; set; }

	event Action<bool> OnChains;
}

public interface IConnectionManager
{
	string Call(string xml);

	string GetGroupErrorCode();
}

public interface IDescriptorCreators
{
	void InitializeCreator(TellaDor.SimulatorModes.Mode mode);
}

public enum GROUP_TAGS
{
	NO_ERROR,
	/// <summary>
	/// A member without an explicit value takes the previous value plus one. INPUT is therefore 20
	/// after SERVICES = 19, and the run counts up to HARDWARE_SERVICE = 46. Inserting or moving a
	/// member in that run shifts every later code.
	/// </summary>
	PRODUCT_PROSIMULADOR = 3,
	SOCRATES = 2,
	SERVICES = 19,
	INPUT,
	BUNDLES,
	LEGACYFSM,
	SPAWN,
	ENTITIES_FACTORY,
	GUI,
	ENVIRONMENT,
	CAMERA,
	DATABUS,
	REARVIEW,
	ORCHESTRATOR,
	INTEROP,
	CERBERUS,
	SIMFLEET,
	VEHICLE_FACTORY,
	SOUND,
	REPLAY,
	NETWORK,
	VEHICLE_SERVICE,
	LOCALIZATION,
	STATS,
	BABEL_SERVICE,
	TRAFFIC,
	ORCHESTRATOR_PLUGINS,
	GROUP_DYNAMICS_OBJECTS,
	PLATFORM_SERVICE,
	HARDWARE_SERVICE,
	/// <summary>
	/// TRAINING_MANAGER and TEST are set explicitly, so they stay outside the implicit run above.
	/// </summary>
	TRAINING_MANAGER = 50,
	TEST = 999999
}
