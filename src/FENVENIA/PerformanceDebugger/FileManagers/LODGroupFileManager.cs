/*
 * Saves the LOD transition heights of a set of LODGroups to a binary file and loads them back.
 * Each record holds the group's name, the LOD count, then one float per LOD. Write goes through
 * FileWriterUtils and Read through FileReaderUtils, and each of those holds a single open file
 * shared by all its callers.
 */
using UnityEngine;
using System.Collections.Generic;
using FENVENIA.FileManager;
using System.Linq;

namespace FENVENIA.PerformanceDebugger.FileManagers
{
    public class LODGroupFileManager
    {
        /// <summary>
        /// One record read back: the group name and one LOD per stored height.
        /// </summary>
        public class LODGroupInfo
        {
            public string name;
            public List<LOD> lodsLevels = new List<LOD>();
        }

        public static void Write(string fileName, LODGroup[] groups)
        {
            // The path comes from FileUtils.Path with extension pdlg, and any file of that name is
            // replaced.
            FileWriterUtils.CreateFile(fileName, "pdlg");

            foreach (LODGroup lodGroup in groups)
            {
                FileWriterUtils.Write(lodGroup.name);

                var lods = lodGroup.GetLODs();
                // Example record for a group with 3 LODs: the name string, the int 3, then three
                // heights.
                FileWriterUtils.Write(lods.Length);

                for (int i = 0; i < lods.Length; i++)
                {
                    FileWriterUtils.Write(lods[i].screenRelativeTransitionHeight);
                }
            }

            FileWriterUtils.CloseFile();
        }

        /// <summary>
        /// Takes a full path, unlike Write, and returns null if the file cannot be opened. Records
        /// are read until the stream ends; a record cut short makes a read throw
        /// EndOfStreamException.
        /// </summary>
        public static List<LODGroupInfo> Read(string completeFileName)
        {
            if (!FileReaderUtils.OpenFile(completeFileName))
            {
                return null;
            }

            List<LODGroupInfo> lodInfos = new List<LODGroupInfo>();

            while (!FileReaderUtils.EndOfFile())
            {
                LODGroupInfo lodGroupInfo = new LODGroupInfo();
                
                lodGroupInfo.name = FileReaderUtils.ReadString();
                var nLods = FileReaderUtils.ReadInt();

                for (int i = 0; i < nLods; i++)
                {
                    // Only the height is kept; renderers are left null.
                    lodGroupInfo.lodsLevels.Add(new LOD(FileReaderUtils.ReadFloat(), null));
                }

                // When names repeat, the first record is kept and later ones are dropped; the Any
                // scan makes this quadratic in the number of records.
                if (!lodInfos.Any(t => t.name == lodGroupInfo.name))
                {
                    lodInfos.Add(lodGroupInfo);
                }
            }

            FileReaderUtils.CloseFile();
            return lodInfos;
        }
    }
}
