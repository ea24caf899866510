/*
 * A service that prepares the session index at startup and offers remote replay listing and
 * downloading under network credentials taken from configuration. GlobalInitialization clears old
 * downloads in instructor mode and forces a rewrite of the local index. It reports the service
 * ready only when that asynchronous write calls back. Each remote operation first opens a
 * NewCredentials logon for the share path, so remote file access uses the configured account.
 */
using TellaDor.Configuration;
using TellaDor.SimulatorModes;
using System;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileService : IRemoteFileService
    {
        [Inject] RemoteFileManager remoteFile;
        [Inject] IContextService context;
        [Inject] IConfiguration configuration;
        [Inject] ISimulatorModes _simulatorModes;

        #region Service_Variables

        public string ServiceName { get; private set; }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        #endregion Service_Variables

        #region Service_Methods

        public void GlobalInitialization()
        {
            // Eliminar los archivos que se hayan descargado antes de nada
            //Solo se eliminan en modo instructor
            if (_simulatorModes.InstallationMode == Mode.Instructor)
            {
                // Runs before the index rewrite, so earlier downloads are removed whatever the
                // index contains.
                remoteFile.DeleteAllDownloads();
            }

            // With force set to true the local index is always rebuilt, and readiness waits for
            // OnLocalFolderOverWritten.
            remoteFile.WriteLocalFolderInfo(OnLocalFolderOverWritten, true);
        }

        /// <summary>
        /// Writes the remote index under the configured network credentials. The impersonation is
        /// kept until the coroutine reports completion.
        /// </summary>
        public void ReloadRemoteFolderInfo(string ip, Action onInfoReloaded)
        {
            var impersonator = SimpleImpersonation.Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), configuration.GetValue("Configuration_LogonFileName"), configuration.GetValue("Configuration_LogonFilePassword"), SimpleImpersonation.LogonType.NewCredentials);
            try
            {
                // The logon is disposed inside the completion callback, before onInfoReloaded
                // runs; a null onInfoReloaded is allowed.
                remoteFile.WriteRemoteFolderInfo(ip, () => { impersonator.Dispose(); onInfoReloaded?.Invoke(); }, true);
            }
            catch
            {
                // Only a failure while starting the write ends up here; the logon is released and
                // the exception is rethrown unchanged.
                impersonator.Dispose();
                throw;
            }
        }

        public List<SessionInfo> GetAllRemoteReplays(string ip)
        {
            using (var impersonator = SimpleImpersonation.Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), configuration.GetValue("Configuration_LogonFileName"), configuration.GetValue("Configuration_LogonFilePassword"), SimpleImpersonation.LogonType.NewCredentials))
            {
                // The read is synchronous, so the using block holds the logon exactly as long as
                // the index read lasts.
                return remoteFile.GetRemoteFolderInfo(ip);
            }
        }

        public RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid)
        {
            using (var impersonator = SimpleImpersonation.Impersonation.LogonUser(remoteFile.GetDirectoryPath(ip), configuration.GetValue("Configuration_LogonFileName"), configuration.GetValue("Configuration_LogonFilePassword"), SimpleImpersonation.LogonType.NewCredentials))
            {
                // The copy finishes inside the using block, and the returned paths point into the
                // local copy folder.
                return remoteFile.DownloadRemoteReplayFile(ip, sid);
            }
        }

        #endregion Service_Methods

        #region Private_Methods

        private void OnLocalFolderOverWritten()
        {
            // Set before the event is raised, so handlers already see the service as ready.
            IsServiceReady = true;
            OnServiceReady(this);
        }

        #endregion Private_Methods
    }
}
