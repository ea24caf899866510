/*
 * Declares a scene service that starts and stops recording and saves replays to a path.
 */
namespace TellaDor.Services
{
	public interface IRecordService : ISceneService
	{
		event System.Action OnStartRecord;

		int CurrentIndex { get; }

		void StartRecord();
		void StopRecord();

		void SaveReplayFile(string path);
	}
}
