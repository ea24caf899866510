/*
 * Mirrors DirectInput 8 constants as C# enums so native values can be compared and combined
 * directly. Device types are plain values. The capability, object, parameter and effect enums are
 * bit masks combined with bitwise OR, with some multi-bit fields that need a mask. DIRESULT holds
 * HRESULT failure codes, which read as negative ints.
 */
namespace VehiclePhysics
{
	/// <summary>
	/// Numbering starts at 17, matching DirectInput 8 device-type values, so a raw type byte casts
	/// straight to this enum.
	/// </summary>
	public enum DIDEVTYPES
	{
		/// <summary>
		/// Device
		/// </summary>
		DI8DEVTYPE_DEVICE = 17,
		/// <summary>
		/// Mouse
		/// </summary>
		DI8DEVTYPE_MOUSE = 18,
		/// <summary>
		/// Keyboard
		/// </summary>
		DI8DEVTYPE_KEYBOARD = 19,
		/// <summary>
		/// Joystick
		/// </summary>
		DI8DEVTYPE_JOYSTICK = 20,
		/// <summary>
		/// Gamepad
		/// </summary>
		DI8DEVTYPE_GAMEPAD = 21,
		/// <summary>
		/// Steering Device
		/// </summary>
		DI8DEVTYPE_DRIVING = 22,
		/// <summary>
		/// Flight Device
		/// </summary>
		DI8DEVTYPE_FLIGHT = 23,
		/// <summary>
		/// First Person
		/// </summary>
		DI8DEVTYPE_1STPERSON = 24,
		/// <summary>
		/// Device Control
		/// </summary>
		DI8DEVTYPE_DEVICECTRL = 25,
		/// <summary>
		/// Pointer Device
		/// </summary>
		DI8DEVTYPE_SCREENPOINTER = 26,
		/// <summary>
		/// Remote Control
		/// </summary>
		DI8DEVTYPE_REMOTE = 27,
		/// <summary>
		/// Accessories
		/// </summary>
		DI8DEVTYPE_SUPPLEMENTAL = 28
	}

	public enum DIDEVCAPS_FLAGS
	{
		/// <summary>
		/// Each capability is a single bit, so a device's flags are the OR of the values that apply
		/// and are tested with a bitwise AND.
		/// </summary>
		DIDC_ATTACHED = 0x00000001,
		DIDC_POLLEDDEVICE = 0x00000002,
		DIDC_EMULATED = 0x00000004,
		DIDC_POLLEDDATAFORMAT = 0x00000008,
		DIDC_FORCEFEEDBACK = 0x00000100,
		DIDC_FFATTACK = 0x00000200,
		DIDC_FFFADE = 0x00000400,
		DIDC_SATURATION = 0x00000800,
		DIDC_POSNEGCOEFFICIENTS = 0x00001000,
		DIDC_POSNEGSATURATION = 0x00002000,
		DIDC_DEADBAND = 0x00004000,
		DIDC_STARTDELAY = 0x00008000,
		DIDC_ALIAS = 0x00010000,
		DIDC_PHANTOM = 0x00020000,
		DIDC_HIDDEN = 0x00040000,
	}

	public enum DIDEVICEOBJECTINFO_FLAGS
	{
		/// <summary>
		/// The aspect values share the 4-bit field under DIDOI_ASPECTMASK. Test them by (flags
		/// &amp; DIDOI_ASPECTMASK) == value, because DIDOI_ASPECTACCEL (0x300) contains both the
		/// position (0x100) and velocity (0x200) bits.
		/// </summary>
		DIDOI_ASPECTPOSITION = 0x00000100,
		DIDOI_ASPECTVELOCITY = 0x00000200,
		DIDOI_ASPECTACCEL = 0x00000300,
		DIDOI_ASPECTFORCE = 0x00000400,
		DIDOI_ASPECTMASK = 0x00000F00,
		DIDOI_FFACTUATOR = 0x00000001,
		DIDOI_FFEFFECTTRIGGER = 0x00000002,
		DIDOI_POLLED = 0x00008000,
		DIDOI_GUIDISUSAGE = 0x00010000
	}
	public enum DIDEVICEOBJECTINFO_TYPE
	{
		/// <summary>
		/// Low bits describe the kind of axis or button. High bits such as DIDFT_FFACTUATOR and
		/// DIDFT_OUTPUT mark extra properties that can be ORed with them.
		/// </summary>
		DIDFT_RELAXIS = 0x00000001,
		DIDFT_ABSAXIS = 0x00000002,
		DIDFT_PSHBUTTON = 0x00000004,
		DIDFT_TGLBUTTON = 0x00000008,
		DIDFT_POV = 0x00000010,
		DIDFT_NODATA = 0x00000080,
		DIDFT_FFACTUATOR = 0x01000000,
		DIDFT_FFEFFECTTRIGGER = 0x02000000,
		DIDFT_OUTPUT = 0x10000000,
		DIDFT_COLLECTION = 0x00000040,
		DIDFT_ALIAS = 0x08000000,
		DIDFT_VENDORDEFINED = 0x04000000,
	}

	public enum DIEFFECT_PARAMS
	{
		DIEP_DURATION = 0x00000001,
		DIEP_SAMPLEPERIOD = 0x00000002,
		DIEP_GAIN = 0x00000004,
		DIEP_TRIGGERBUTTON = 0x00000008,
		DIEP_TRIGGERREPEATINTERVAL = 0x00000010,
		DIEP_AXES = 0x00000020,
		DIEP_DIRECTION = 0x00000040,
		DIEP_ENVELOPE = 0x00000080,
		DIEP_TYPESPECIFICPARAMS = 0x00000100,
		DIEP_STARTDELAY = 0x00000200,
		/// <summary>
		/// 0x1FF is the OR of the nine bits from DIEP_DURATION to DIEP_TYPESPECIFICPARAMS.
		/// DIEP_ALLPARAMS (0x3FF) adds DIEP_STARTDELAY (0x200).
		/// </summary>
		DIEP_ALLPARAMS_DX5 = 0x000001FF,
		DIEP_ALLPARAMS = 0x000003FF
	}

	public enum DIEFFECTINFO_TYPE
	{
		/// <summary>
		/// Values 0x00 to 0x05 and 0xFF are type codes in the low byte, compared as whole values.
		/// The entries from 0x200 upward are independent flag bits.
		/// </summary>
		DIEFT_ALL = 0x00000000,
		DIEFT_CONSTANTFORCE = 0x00000001,
		DIEFT_RAMPFORCE = 0x00000002,
		DIEFT_PERIODIC = 0x00000003,
		DIEFT_CONDITION = 0x00000004,
		DIEFT_CUSTOMFORCE = 0x00000005,
		DIEFT_HARDWARE = 0x000000FF,
		DIEFT_FFATTACK = 0x00000200,
		DIEFT_FFFADE = 0x00000400,
		DIEFT_SATURATION = 0x00000800,
		DIEFT_POSNEGCOEFFICIENTS = 0x00001000,
		DIEFT_POSNEGSATURATION = 0x00002000,
		DIEFT_DEADBAND = 0x00004000,
		DIEFT_STARTDELAY = 0x00008000
	}

	public enum DIRESULT
	{
		//Win32 Errors
		DIERR_GENERIC = unchecked((int)-2147467259),        /* E_FAIL */

		//Direct Input Errors     
		DIERR_INPUTLOST = unchecked((int)0x8007001E),
		DIERR_NOTDOWNLOADED = unchecked((int)0x80040203),
		DIERR_NOTEXCLUSIVEACQUIRED = unchecked((int)0x80040205),
		DIERR_INVALIDHANDLE = unchecked((int)0x80070006),
		DIERR_NOTINITIALIZED = unchecked((int)0x80070015),
	}
}
