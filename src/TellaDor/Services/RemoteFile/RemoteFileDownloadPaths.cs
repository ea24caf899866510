/*
 * Collects the local paths of one downloaded session, sorting each path into the replay or
 * telemetry slot by file-name marker. A later match replaces an earlier one.
 */
namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileDownloadPaths
    {
        public string ReplayPath { get; private set; }
        public string TelemetryPath { get; private set; }

        public void AddPath(string s)
        {
            if (s.Contains(RemoteFileConstants.REPLAY_FILE_BASE))
            {
                ReplayPath = s;
            }

            if (s.Contains(RemoteFileConstants.TELEMETRY_FILE_BASE))
            {
                TelemetryPath = s;
            }
        }
    }
}
