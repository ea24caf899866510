/*
 * Reads values from one binary file at a time through a single static BinaryReader shared by all
 * callers. Opening a file closes any file already open, and a failed open leaves no file open and
 * returns false. The Read methods consume values in the order FileWriterUtils writes them and need
 * a file open; CloseFile releases it.
 */
using System;
using System.IO;
using UnityEngine;

namespace FENVENIA.FileManager
{
    public class FileReaderUtils
    {
        private static BinaryReader reader;
        
        /// <summary>
        /// Opens for reading with FileShare.ReadWrite, so a file another handle is still writing
        /// can be read; any exception while opening is reported as false.
        /// </summary>
        public static bool OpenFile(string fullPath)
        {
            if (IsOpen())
                CloseFile();
            try
            {
                reader = new BinaryReader(File.Open(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }
            catch (Exception)
            {
                reader = null;
                return false;
            }

            return IsOpen();
        }
        
        /// <summary>
        /// Same as above, with the path built by FileUtils.Path in the folder above
        /// Application.dataPath.
        /// </summary>
        public static bool OpenFile(string fileName, string extension)
        {
            if (IsOpen())
                CloseFile();

            try
            {
                reader = new BinaryReader(File.Open(FileUtils.Path(fileName, extension), FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
            }
            catch (Exception)
            {
                reader = null;
                return false;
            }

            return IsOpen();
        }

        public static bool IsOpen()
        {
            return reader != null;
        }

        /// <summary>
        /// True once the stream position reaches its length; requires an open file.
        /// </summary>
        public static bool EndOfFile()
        {
            return reader.BaseStream.Position == reader.BaseStream.Length;
        }

        /// <summary>
        /// BinaryReader strings carry a length prefix, matching FileWriterUtils.Write(string).
        /// </summary>
        public static string ReadString()
        {
            return reader.ReadString();
        }

        public static bool ReadBool()
        {
            return reader.ReadBoolean();
        }

        public static float ReadFloat()
        {
            return reader.ReadSingle();
        }

        public static int ReadInt()
        {
            return reader.ReadInt32();
        }

        public static Vector3 ReadVector3()
        {
            // C# evaluates arguments left to right, so the floats are read as x, y, z, the order
            // FileWriterUtils writes them.
            return new Vector3(ReadFloat(), ReadFloat(), ReadFloat());
        }

        public static Rect ReadRect()
        {
            return new Rect(ReadFloat(), ReadFloat(), ReadFloat(), ReadFloat());
        }
        
        public static Color ReadColor()
        {
            return new Color(
                ReadFloat(), 
                ReadFloat(), 
                ReadFloat(), 
                ReadFloat());
        }

        /// <summary>
        /// Needs an open file; with none open, this throws NullReferenceException.
        /// </summary>
        public static void CloseFile()
        {
            reader.Close();
            reader = null;
        }
    }
}
