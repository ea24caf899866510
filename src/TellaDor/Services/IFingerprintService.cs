/*
 * Declares a global service that checks whether a reader is working, reads or cancels a read,
 * reports both results as bool events, and exposes three fingerprint strings.
 */
namespace TellaDor.Services
{
	public interface IFingerprintService : IGlobalService
	{
		string SocratesFingerprint { get; }
		string ProSimuladorFingerprint { get; }
		string WSQFingerprint { get; }

		event System.Action<bool> IsWorkingAnswerReceived;
		event System.Action<bool> ReadFingerprintDone;

		void CheckIsWorking();
		void ReadFingerPrint();
		void CancelRead();
	}
}
