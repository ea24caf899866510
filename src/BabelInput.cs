/// <summary>
/// Wraps the SMKBabel native calls in static methods keyed by a signal's Name. InitializeBabel
/// first probes the library through Exists, which calls IsActive and treats any exception as
/// absence. When the status is already above 0 it returns true without restarting; otherwise it
/// starts the library, stores the raw code in InitBabelCode and its enum form in initStatusCode,
/// and accepts only Ok (1) or AlreadyInit (-4). ReloadBabelConfig restarts with a path such as
/// .\Truck.ini for the name Truck, updating initStatusCode only. GetButtonValue treats a reading
/// above 0.5 as pressed, while GetAxisValue and GetRawValue return the reading unchanged.
/// </summary>
public static class BabelInput
{
	public static int InitBabelCode { get; private set; }
	public static BabelInput.InitStatusCode initStatusCode { get; private set; }

	public static bool InitializeBabel()
	{
		if (!Exists())
		{
			return false;
		}

		if (IsActive())
		{
			return true;
		}

		InitBabelCode = SMKBabel.start_SMKBabel();
		initStatusCode = ((BabelInput.InitStatusCode) (InitBabelCode));
		UnityEngine.Debug.Log(string.Format("<<<BabelInput.InitBabel>>> returns '{0}' initStatusCode (Code '{1}')", initStatusCode, InitBabelCode));
		return IsStartCodeValid(InitBabelCode);
	}

	private static bool IsStartCodeValid(int code)
	{
		return code == (int)InitStatusCode.Ok || code == (int)InitStatusCode.AlreadyInit;
	}

	public static void CloseBabel()
	{
		SMKBabel.close_SMKBabel();
	}

	public static bool IsActive()
	{
		return SMKBabel.getStatus_SMKBabel() > 0;
	}

	public static bool Exists()
	{
		try
		{
			IsActive();
			return true;
		}
		catch
		{
			return false;
		}
	}

	public static float GetRawValue(BabelSignal signal)
	{
		return SMKBabel.getValue_SMKBabel(signal.Name);
	}

	public static float GetRawValue(string signal)
	{
		return SMKBabel.getValue_SMKBabel(signal);
	}

	/// <summary>
	/// Metodo pensado para todas las señales que provienen del hardware, pedales, manetas, gatillo, etc.
	/// </summary>
	public static float GetAxisValue(BabelSignal signal)
	{
		return SMKBabel.getValue_SMKBabel(signal.Name);
	}

	public static bool GetButtonValue(BabelSignal signal)
	{
		return SMKBabel.getValue_SMKBabel(signal.Name) > 0.5f;
	}

	public static void SetButtonValue(BabelSignal signal, float value)
	{
		SMKBabel.setValue_SMKBabel(signal.Name, value);
	}

	public static void SetButtonValue(string signal, float value)
	{
		SMKBabel.setValue_SMKBabel(signal, value);
	}

	public static void SetValueChar(BabelSignal signal, string value)
	{
		SMKBabel.setValueChar_SMKBabel(signal.Name, value);
	}

	public static bool SetModuleParameter(int paramIndex, int paramValue)
	{
        UnityEngine.Debug.Log(string.Format("BABEL - Modificacion de parametro {0} con valor {1} ", paramIndex, paramValue));
        bool result = SMKBabel.setModuleParameter_SMKBabel(paramIndex, paramValue);
        if (result) UnityEngine.Debug.Log(string.Format("BABEL - Parametro {0} modificado con valor {1}", paramIndex, paramValue));
        else UnityEngine.Debug.Log(string.Format("BABEL - ERROR en la modificacion del parametro {0} con valor {1}", paramIndex, paramValue));
        return result;
	}

	public static bool ReloadBabelConfig(string babelConfigName)
	{
		babelConfigName = ".\\" + babelConfigName + ".ini";
		int result = SMKBabel.start_SMKBabel2(babelConfigName, string.Empty, string.Empty);
		initStatusCode = ((BabelInput.InitStatusCode)(result));
		return IsStartCodeValid(result);
	}

	public enum InitStatusCode
	{
		Ok = 1,
		NotUsed = 0,
		FileError = -1,
		SocketError = -2,
		ModuleError = -3,
		AlreadyInit = -4
	}
}
