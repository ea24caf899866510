/*
 * Remote replay access by IP: ReloadRemoteFolderInfo takes an action to invoke when the info
 * reloads, and replays can be listed or downloaded by sid.
 */
using System.Collections.Generic;

namespace TellaDor.Services
{
    public interface IRemoteFileService : IGlobalService, IService
    {
        void ReloadRemoteFolderInfo(string ip, System.Action onInfoReloaded);
        List<SessionInfo> GetAllRemoteReplays(string ip);
        RemoteFile.RemoteFileDownloadPaths DownloadRemoteReplay(string ip, string sid);
    }
}
