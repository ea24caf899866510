/*
 * Defines the interop operation codes and the disposable global service that runs login, logout,
 * exercise begin and end, and photo upload, reporting results through OnInteropResult.
 */
using System;

namespace TellaDor.Services
{
	public enum INTEROP_EXECUTION_TYPE : int
	{
		LOGIN = 5115,
		SESSION_BEGIN = 5215,
		SESSION_END = 5315,
		PHOTO = 5415,
		LOGOUT = 15000,
	}

	public interface IInteropService : IGlobalService, IDisposable
	{
		event InteropOperationResult OnInteropResult;
		IConnectionManager ConnectionManager { get; }

		void CheckSystem();
		void InitialLogin();
		void Login();
		void Logout();
		void BeginExercise();
		void EndExercise(IExerciseResult exerciseResults);
		void SendUserPhoto(IStudent student);
		void Register(WS ws);
		void ExerciseInfoRequest();
	}
}
