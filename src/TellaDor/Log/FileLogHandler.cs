/*
 * Mirrors every Unity log message into a session file. The first LogFormat call opens a
 * timestamped .tmplog file under the application data logs folder. Each entry is then forwarded to
 * the default handler, written with a time and level prefix, and flushed. Close moves the file
 * into Temp, replacing the simuplatform prefix with HWID and using a .smklog extension. HWID must
 * be set before Close, and because Close clears the writer, the next log call opens a fresh file.
 */
using System;
using System.IO;
using UnityEngine;

namespace TellaDor.Log
{
    public class FileLogHandler : MyLogHandler, IDisposable
    {
        private FileStream fileStream;
        private StreamWriter streamWriter;

        private string filename;
        private string _logpath;

        public FileLogHandler() : base()
        {
        }

        public void Dispose()
        {            
        }

        public override void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            if (streamWriter == null)
            {
                Open();
            }

            // The console output happens before the file write, so it still appears even if
            // writing to the file throws.
            base.LogFormat(logType, context, format, args);


            if (logType == LogType.Error || logType == LogType.Exception)
            {
                streamWriter.WriteLine(string.Format("\\n\\r**************** {0}", logType.ToString()));
            }

            // A two-argument call is treated as tag plus message; otherwise the formatted
            // message is written.
            if (HasTag(args))
            {
                // In the tag case the format string is ignored, and the two arguments are written
                // as tag and message. The hh specifier gives a 12-hour clock with no AM/PM marker.
                streamWriter.WriteLine(string.Format("[{0:yyyy/MM/dd hh:mm:ss}] [{1}] [{2}] {3}", DateTime.Now, logType, args[0], args[1]));
            }
            else
            {
                streamWriter.WriteLine(string.Format("[{0:yyyy/MM/dd hh:mm:ss}] [{1}] {2}", DateTime.Now, logType, string.Format(format, args)));
            }
            streamWriter.Flush();
        }

        public string HWID { get; set; }

        private void Open()
        {
            // The timestamped name is kept in filename because Close rebuilds both the source and
            // destination paths from it.
            filename = string.Format("simuplatform_{0:yyyyMMddhhmmss}", DateTime.Now);
            _logpath = TempLogPath();
            if (!Directory.Exists(_logpath))
            {
                Directory.CreateDirectory(_logpath);
            }

            var fullname = _logpath + "/" + filename.AddExtension("tmplog");
            fileStream = new FileStream(fullname, FileMode.Create, FileAccess.ReadWrite);
            streamWriter = new StreamWriter(fileStream);
        }

        public void Close()
        {
            var sourcePath = TempLogPath();            
            var destName = filename.Replace("simuplatform", HWID);
            var fullnameSource = sourcePath + "/" + filename.AddExtension("tmplog");
            // This path is relative to the process working directory. File.Move throws if the
            // target already exists or if the Temp folder is missing.
            var fulldestSource = "Temp/" + destName.AddExtension("smklog");
            UnityEngine.Debug.Log($"Moving [{fullnameSource}] to [{fulldestSource}]");

            if (fileStream != null)
            {
                fileStream.Flush();
                fileStream.Close();
            }
            streamWriter = null;
            fileStream = null;
            File.Move(fullnameSource, fulldestSource);
        }

        public static string TempLogPath()
        {
            return FileNamesPaths.GetApplicationDataPath() + "/logs";
        }
    }
}
