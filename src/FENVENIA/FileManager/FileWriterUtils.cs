/*
 * Writes primitive values and Unity structs into one binary file at a time through a single static
 * BinaryWriter. CreateFile closes any file already open, then creates or overwrites the target.
 * Writes must come after that, and CloseFile flushes and releases the file. The layout matches
 * what FileReaderUtils reads back.
 */
using System.IO;
using UnityEngine;

namespace FENVENIA.FileManager
{
    public class FileWriterUtils
    {
        private static BinaryWriter writer;

        public static void CreateFile(string fileName, string extension)
        {
            if (IsOpen())
                CloseFile();
            
            // FileMode.Create truncates an existing file of the same name.
            writer = new BinaryWriter(File.Open(FileUtils.Path(fileName, extension), FileMode.Create));
        }

        public static bool IsOpen()
        {
            return writer != null;
        }


        public static void Write(string info)
        {
            writer.Write(info);
        }

        public static void Write(bool info)
        {
            writer.Write(info);
        }

        public static void Write(float info)
        {
            writer.Write(info);
        }

        public static void Write(int info)
        {
            writer.Write(info);
        }
        
        /// <summary>
        /// Three 4-byte floats in x, y, z order.
        /// </summary>
        public static void Write(Vector3 info)
        {
            writer.Write(info.x);
            writer.Write(info.y);
            writer.Write(info.z);
        }
        
        /// <summary>
        /// x, y, width and height as floats, the order ReadRect expects.
        /// </summary>
        public static void Write(Rect info)
        {
            Write(info.x);
            Write(info.y);
            Write(info.width);
            Write(info.height);
        }
        
        /// <summary>
        /// r, g, b and a as floats, matching ReadColor.
        /// </summary>
        public static void Write(Color info)
        {
            Write(info.r);
            Write(info.g);
            Write(info.b);
            Write(info.a);
        }

        /// <summary>
        /// Flushing before Close pushes buffered bytes to the file; the writer is then cleared so
        /// IsOpen reports false.
        /// </summary>
        public static void CloseFile()
        {
            writer.Flush();
            writer.Close();
            writer = null;
        }
    }
}
