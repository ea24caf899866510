/*
 * Shared path fragments, file-name markers and the index separator used to find, copy and index
 * replay and telemetry files.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.Services.RemoteFile
{
    public class RemoteFileConstants
    {
        /// <summary>
        /// A Temp folder beside the application's data folder; downloaded copies are placed here.
        /// </summary>
        public static readonly string COPY_PATH = Application.dataPath + "/../Temp/";
        public static readonly string REPLAY_PATH = "IP\\Telemetry";
        public static readonly string REPLAY_PATH_REPLACE_KEY = "IP";
        public static readonly string REPLAY_FILE_BASE = "replay_";
        public static readonly string TELEMETRY_FILE_BASE = "telemetry_";
        public static readonly string LOCAL_DIRECTORY = "C:/";

        public static readonly string INFO_FILENAME = "Info.txt";

        /// <summary>
        /// Separates the six fields on each Info.txt line.
        /// </summary>
        public static readonly char INFO_SEPARATOR = ';';
    }
}
