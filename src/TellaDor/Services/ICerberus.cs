/*
 * Declares a contract that writes request strings, parses response strings into integer codes, and
 * judges whether a code counts as OK. It also reads string, bool and int parameters by key and
 * reports flags for batch mode, execution and updates.
 */
namespace TellaDor.Services
{
	public interface ICerberus
	{
		string CheckSim(string request);
		string GetHWID();
		string GetSerial();

		bool isOK(int errorCode);
		bool isOKNoActive(int errorCode);

		string GetStrParameter(string key);
		bool GetBoolParameter(string key);
		int GetIntParameter(string key);


		string GetHWIDfromHWID();
		string GetSerialNumberfromSerialNumber();
		int ReadCheckSimResponse(string response);
		int ReadGetSerialNumberResponse(string response);
		int ReadGetHWIDResponse(string response);
		string WriteCheckSimRequest();
		string WriteCheckSimLauncherRequest();
		string GetReturnMessagefromCHECKSIM();
		string GetReturnMessagefromHWID();
		string GetReturnMessagefromSerialNumber();
		ContextParamKeys.AuthenticationType GetAuthenticationType();

		bool isBatch();
		bool IsExecutionAllowed();
		bool IsUpdateAllowed();

		string GetAGXLicense();
	}
}
