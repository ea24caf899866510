using System;
using System.IO;
using Zenject;
using TellaDor.Exceptions;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Handles the file read of the replay
    /// </summary>
    public class ReplayFileManager
    {
        /// <summary>
        /// File read stream
        /// </summary>
        private FileStream stream;

        /// <summary>
        /// Check if there is an open file
        /// </summary>
        public bool IsOpen { get; private set; }

        /// <summary>
        /// Reader to read the file
        /// </summary>
        public BinaryReader Reader { get; private set; }

        [Inject]
        private IErrorHandler errorHandler;

        public Action OnSessionInfoLoaded;
        /// <summary>
        /// Opens the file
        /// </summary>
        /// <param name="file"></param>
        private bool OpenFile(string file)
        {
            // Only one file is held open at a time; reopening closes the previous one and deletes it if it was a temporary copy.
            if (IsOpen) CloseFile();
            // Compressed replays are unpacked into the Temp folder first and read from there.
            bool isTemporary = file.Contains("smkrz");
            if (isTemporary)
            {
                string temporal = Environment.GetEnvironmentVariable("Temp");
                int begin = file.LastIndexOf("\\");
                if (begin == -1)
                    begin = file.LastIndexOf("/");
                // The copied name starts at the separator and drops the last character of the
                // path, so the temporary file gets a different name from the source.
                temporal += file.Substring(begin, file.Length - begin - 1);
                int returncode = lzma.LzmaUtilDecode(file, temporal);

                // The decoder reports success with 1; any other code aborts the open.
                if (returncode != 1)
                {
                    UnityEngine.Debug.LogError(string.Format("Cannot Open Replay File: {0}. ErrorCode {1}", file, returncode));
                    return false;
                }
                file = temporal;
            }

            stream = new FileStream(file, FileMode.Open, FileAccess.Read);
            Reader = new BinaryReader(stream);
            IsOpen = true;

            // Temporary copies are remembered so CloseFile can delete them.
            openFile = isTemporary ? file : string.Empty;

            return true;
        }

        /// <summary>
        /// Handles the file read of the top information of the replay
        /// </summary>
        /// <param name="path">Path of the replay file</param>
        public bool ReadVersionAndClose(string path, out ReplayVersion version)
        {

            if (!OpenFile(path))
            {
                version = ReplayVersion.v0;
                return false;
            }
            // Reading version only; Exercise is still default here, so CloseFile calls Destroy on
            // an empty struct.
            version = ReadVersion();

            CloseFile();
            return true;
        }
        public bool ReadHeaderAndClose(string path, out SessionInfo sessionInfo)
        {

            if (!OpenFile(path))
            {
                sessionInfo = new SessionInfo();
                return false;
            }

            // Only this reader guards the parse; on failure the file stays open until the next
            // OpenFile or CloseFile.
            try
            {
                ReadVersion();
                sessionInfo = ReadSessionInfo();

                CloseFile();
                return true;
            }
            catch
            {
                sessionInfo = new SessionInfo();
                return false;
            }



        }

        public bool ReadExerciseConfigurationAndClose(string path, out ReplayExercise exercise)
        {

            if (!OpenFile(path))
            {
                exercise = new ReplayExercise();
                return false;
            }

            // Header blocks must be read in file order: version, session info, exercise, then
            // objects.
            ReadVersion();
            ReadSessionInfo();

            exercise = ReadExerciseConfiguration();

            CloseFile();
            return true;
        }

        public bool ReadExerciseConfigurationAndKeepOpen(string path, out ReplayExercise Exercise)
        {
            if (!OpenFile(path))
            {
                Exercise = new ReplayExercise();
                return false;
            }

            this.Version = ReadVersion();
            this.Session = ReadSessionInfo();
            // Fires after Session is set so listeners can read it, but before the exercise has
            // been read.
            OnSessionInfoLoaded?.Invoke();
            Exercise = ReadExerciseConfiguration();

            return true;
        }
        /// <summary>
        /// Handles the file read of the top information of the replay
        /// </summary>
        /// <param name="path">Path of the replay file</param>
        public bool ReadTopFileInformationAndClose(string path, out ReplayTopInformation top)
        {
            top = new ReplayTopInformation();

            if (!OpenFile(path))
            {
                return false;
            }

            top.version = ReadVersion();
            top.header = ReadSessionInfo();
            top.exercise = ReadExerciseConfiguration();

            CloseFile();
            return true;
        }

        /// <summary>
        /// Sets the reader to the start of the objects, untill the end of good package
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public bool SetReaderToObjectsAndKeepOpen(string path)
        {
            if (!OpenFile(path))
                return false;

            // Leaves the reader positioned at the first recorded object for the player
            // controllers.
            this.Version = ReadVersion();
            this.Session = ReadSessionInfo();
            this.Exercise = ReadExerciseConfiguration();

            return true;
        }
        
        public SessionInfo Session { get; private set; }
        public ReplayVersion Version { get; private set; }
        public ReplayExercise Exercise { get; private set; }

        /// <summary>
        /// Closes the file
        /// </summary>
        public void CloseFile()
        {
            // CloseFile deletes only the temporary decompressed copy; uncompressed source files
            // are kept.
            if (!IsOpen) return;

            Session = null;

            Exercise.Destroy();

            Reader.Close();
            stream.Close();

            if (!string.IsNullOrEmpty(openFile)) File.Delete(openFile);
            IsOpen = false;
        }

        private string openFile = string.Empty;

        private ReplayVersion ReadVersion()
        {
            return (ReplayVersion)Reader.ReadInt32();
        }

        /// <summary>
        /// Reads the session information
        /// </summary>
        /// <returns></returns>
        private SessionInfo ReadSessionInfo()
        {
            long positionCache = stream.Position;
            // Session info is optional: its block starts with the marker -3, and files without it
            // rewind so the exercise block is read from the same position.
            if (Reader.ReadInt32() != -3)
            {
                stream.Position = positionCache;
                return new SessionInfo();
            }

            return new SessionInfo(Reader.ReadString(), Reader.ReadString(), Reader.ReadString(), Reader.ReadString(),
                Reader.ReadString());
        }

        /// <summary>
        /// Reads the exercise configuration information
        /// </summary>
        /// <returns></returns>
        private ReplayExercise ReadExerciseConfiguration()
        {
            ExerciseTemplate template = new ExerciseTemplate();
            ((IBaseExerciseConfiguration)template).Id = Reader.ReadString();

            ExerciseConfiguration exerciseConfiguration = new ExerciseConfiguration(template);
            exerciseConfiguration.Id = Reader.ReadString();
            exerciseConfiguration.Title = Reader.ReadString();
            exerciseConfiguration.Description = Reader.ReadString();

            // The parameter count is stored as a 16-bit value; repeated keys keep the last value.
            int size = Reader.ReadInt16();
            var exerciseParams = new System.Collections.Generic.Dictionary<string, string>();
            for (int i = 0; i < size; i++)
            {
                var key = Reader.ReadString();
                var value = Reader.ReadString();
                exerciseParams[key] = value;
            }

            return new ReplayExercise(exerciseConfiguration, exerciseParams);
        }

        public static bool Exists(string path)
        {
            return File.Exists(path);
        }
    }

    public struct ReplayExercise
    {
        public IExerciseConfiguration exerciseConfiguration;
        public System.Collections.Generic.Dictionary<string, string> ExerciseParams;

        public ReplayExercise(IExerciseConfiguration exerciseConfiguration, System.Collections.Generic.Dictionary<string, string> exerciseParams)
        {
            this.exerciseConfiguration = exerciseConfiguration;
            this.ExerciseParams = exerciseParams;
        }

        /// <summary>
        /// Safe to call on a default struct because the dictionary is null-checked before clearing.
        /// </summary>
        public void Destroy()
        {
            exerciseConfiguration = null;
            if(ExerciseParams.IsNotNull())
            {
                ExerciseParams.Clear();
            }
            ExerciseParams = null;
        }
    }
}
