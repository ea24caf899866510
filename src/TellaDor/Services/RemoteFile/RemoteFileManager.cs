/*
 * Finds replay and telemetry files in a session folder, which is either the local drive or a
 * network share addressed by host. It copies a session's files into a local temp folder and keeps
 * an Info.txt index with one semicolon-separated line per readable replay. Paths are built by
 * GetDirectoryPath and files are listed by GetFiles, which turns IO errors into an error signal
 * and an empty list. The index is written by a coroutine and read back synchronously, and callers
 * learn the write finished only through their callback.
 */
using TellaDor.Services.Replay;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileManager
    {
        [Inject] ReplayFileManager replayFile;
        [Inject] ICoroutineService coroutineService;

        [Inject] IGUIService guiService;
        [Inject] ILocalizationService localizationService;
        [Inject] SignalBus _signalBus;

        public List<FileInfo> GetLocalReplayFiles()
        {
            // The local drive root is passed where a host is expected, and GetDirectoryPath then
            // skips the network prefix.
            return GetRemoteReplayFiles(RemoteFileConstants.LOCAL_DIRECTORY);
        }

        public List<FileInfo> GetRemoteReplayFiles(string ip)
        {
            return GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.REPLAY_FILE_BASE);
        }

        public RemoteFileDownloadPaths DownloadLocalReplayFile(string sid)
        {
            return DownloadRemoteReplayFile(RemoteFileConstants.LOCAL_DIRECTORY, sid);
        }

        public RemoteFileDownloadPaths DownloadRemoteReplayFile(string ip, string sid)
        {
            var obj = new RemoteFileDownloadPaths();

            // Matches every file whose name contains the session id, so both the replay file and
            // the telemetry file of a session are picked up.
            foreach (FileInfo file in GetFiles(GetDirectoryInfo(ip), sid))
            {
                string path = RemoteFileConstants.COPY_PATH + file.Name;
                Debug.Log("Ruta final del fichero donde se debe descargar: " + path);

                // An existing copy is never overwritten; it is reused and still reported in the
                // result.
                if (!File.Exists(path))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    file.CopyTo(path);
                }

                if (File.Exists(path)) { Debug.Log("Fichero copiado con éxito en la ruta: " + path); }
                else { Debug.Log("Fichero no existe en la ruta: " + path); }

                obj.AddPath(path);
            }

            return obj;
        }

        public void DeleteAllDownloads()
        {
            DirectoryInfo dir = new DirectoryInfo(RemoteFileConstants.COPY_PATH);

            // If the copy folder does not exist, GetFiles catches the resulting IOException, fires
            // the error signal, and returns nothing to delete.
            List<FileInfo> filesToBeDeleted = GetFiles(dir, RemoteFileConstants.REPLAY_FILE_BASE);
            filesToBeDeleted.AddRange(GetFiles(dir, RemoteFileConstants.TELEMETRY_FILE_BASE));

            foreach (FileInfo file in filesToBeDeleted)
            {
                file.Delete();
            }
        }

        #region BY FILE INFO



        public void WriteLocalFolderInfo(Action onRemoteFolderWritten, bool force)
        {
            WriteRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY, onRemoteFolderWritten, force);
        }

        public void WriteRemoteFolderInfo(string ip, Action onRemoteFolderWritten, bool force)
        {
            // Without force, an index with at least one readable entry counts as current and the
            // callback runs synchronously. An empty or missing index leads to a rewrite.
            if (!force)
            {
                List<SessionInfo> currentInfo = GetRemoteFolderInfo(ip);
                if (currentInfo.Count > 0)
                {
                    onRemoteFolderWritten();
                    return;
                }
            }

            // The rewrite runs as a coroutine owned by this manager, and the callback fires only
            // when it finishes.
            coroutineService.StartCoroutine(this, WriteFolderInfoAsync(ip, onRemoteFolderWritten));
        }

        /// <summary>
        /// Se escribe en el archivo una línea por cada archivo de sesión con su información concreta
        /// </summary>
        private System.Collections.Generic.IEnumerator<float> WriteFolderInfoAsync(string ip, Action onFolderInfoWritten)
        {
            List<FileInfo> sessionFiles = GetRemoteReplayFiles(ip);
            // Opening a StreamWriter on a path replaces any existing index, so the file lists only
            // the replays readable now.
            using (StreamWriter file = new StreamWriter(GetDirectoryPath(ip) + "/" + RemoteFileConstants.INFO_FILENAME))
            {
                foreach (FileInfo sessionFile in sessionFiles)
                {
                    SessionInfo info = new SessionInfo();
                    // Replays whose header cannot be read are left out of the index.
                    if (replayFile.ReadHeaderAndClose(sessionFile.FullName, out info) == false)
                    {
                        continue;
                    }

                    // Field order must match the six-field SessionInfo constructor used in
                    // GetRemoteFolderInfo. If any field contains the separator, the line splits
                    // into more than six parts and is dropped when read.
                    file.WriteLine("{0}{6}{1}{6}{2}{6}{3}{6}{4}{6}{5}", GetSessionID(sessionFile.Name), info.Date, info.Hour, info.StudentName, info.Scenery, info.Vehicle, RemoteFileConstants.INFO_SEPARATOR);
                    // Yields one frame per written entry while the file stays open.
                    yield return CoroutineUtils.WaitForTheNextFrame();
                }
            }

            yield return CoroutineUtils.WaitForTheNextFrame();
            // Runs after the file is closed and one more frame has passed, so the callback below
            // sees the finished index.
            coroutineService.StopAllCoroutines(this);
            onFolderInfoWritten();
        }

        /// <summary>
        /// Devuelve la información guardada en el archivo de INFO de la carpeta local
        /// </summary>
        public List<SessionInfo> GetLocalFolderInfo()
        {
            return GetRemoteFolderInfo(RemoteFileConstants.LOCAL_DIRECTORY);
        }

        /// <summary>
        /// Devuelve la información guardada en el archivo de INFO de la dirección remota indicada
        /// </summary>
        public List<SessionInfo> GetRemoteFolderInfo(string ip)
        {
            var output = new List<SessionInfo>();

            // The wildcard filter matches any name containing Info.txt; a missing folder gives an
            // empty list through GetFiles.
            List<FileInfo> sessionFiles = GetFiles(GetDirectoryInfo(ip), RemoteFileConstants.INFO_FILENAME);

            foreach (FileInfo sessionFile in sessionFiles)
            {
                using (StreamReader file = new StreamReader(sessionFile.FullName))
                {
                    while (!file.EndOfStream)
                    {
                        string[] line = file.ReadLine().Split(RemoteFileConstants.INFO_SEPARATOR);
                        // Lines without exactly six fields are skipped without any message.
                        if (line.Length == 6)
                        {
                            output.Add(new SessionInfo(line[0], line[1], line[2], line[3], line[4], line[5]));
                        }
                    }
                }
            }

            return output;
        }

        #endregion BY FILE INFO

        /// <summary>
        /// Obtiene el directorio
        /// </summary>
        private DirectoryInfo GetDirectoryInfo(string ip)
        {
            string path = GetDirectoryPath(ip);
            if (!Directory.Exists(path))
            {
                // Only a local path is created when missing; a missing network folder is left for
                // GetFiles to report.
                if (path.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
                {
                    Directory.CreateDirectory(path);
                }
            }

            DirectoryInfo output = new DirectoryInfo(path);
            Debug.Log("Nombre del directorio donde se alojan los archivos: " + output.Name);

            return output;
        }

        public string GetDirectoryPath(string ip)
        {
            string path = RemoteFileConstants.REPLAY_PATH.Replace(RemoteFileConstants.REPLAY_PATH_REPLACE_KEY, ip);
            // For host "host" the result is \\host\Telemetry, a UNC share path. For the local root
            // "C:/" the prefix is skipped and the result is C:/\Telemetry.
            if (!ip.Contains(RemoteFileConstants.LOCAL_DIRECTORY))
            {
                path = "\\\\" + path;
            }
            Debug.Log("Ruta de la carpeta de red donde se alojan los archivos originales: " + path);

            return path;
        }

        /// <summary>
        /// Obtiene los archivos que contengan el nombre filter
        /// </summary>
        private List<FileInfo> GetFiles(DirectoryInfo info, string filter)
        {
            // Wraps the filter in wildcards, so "replay_" matches any name that contains it.
            filter = "*" + filter + "*";

            var files = new List<FileInfo>();

            try
            {
                files = info.GetFiles(filter).ToList();

                foreach (FileInfo file in files)
                {
                    Debug.Log("Archivos encontrados en la ruta original: " + file.Name);
                }
            }
            catch (IOException e)
            {
                // DirectoryNotFoundException derives from IOException, so a missing folder ends up
                // here. Exception types outside IOException, such as access denial, propagate to
                // the caller.
                _signalBus.Fire<ErrorGUIControlSignal>(new ErrorGUIControlSignal(e.Message));
                Debug.Log("Error a la hora de obtener los ficheros de la ruta original: " + e.Message);
            }

            return files;
        }

        public static string GetSessionID(string name)
        {
            // Takes the text between the first underscore and the first dot: "replay_42.dat" gives
            // start 7, length 2 and the result "42".
            int start = name.IndexOf("_") + 1;
            int len = name.IndexOf(".") - start;

            return name.Substring(start, len);
        }
    }
}
