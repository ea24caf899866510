/*
 * Moves every .tmplog file from the temporary log folder into a relative Temp folder, changing the
 * extension to .smklog, then finishes the action at once.
 */
using System.IO;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using TellaDor.Log;

namespace TellaDor.PlayMaker.Actions

{
	[ActionCategory("JALTALOR Log")]
	public class CloseLogAction : FsmStateAction
    {
		public override void OnEnter()
		{
			base.OnEnter();
            CloseOldLogFiles();
            this.Finish();

        }

        void CloseOldLogFiles()
        {
            string srtLog = FileLogHandler.TempLogPath();

            string dstLog = "Temp";
            
            DirectoryInfo dirInfo = new DirectoryInfo(srtLog);
            List<FileInfo> fileInfo = new List<FileInfo>();
            // A missing source folder throws an IOException that is swallowed, leaving the list
            // empty so that nothing is moved.
            try
            {
                fileInfo.AddRange(dirInfo.GetFiles("*.tmplog"));
            }
            catch (IOException)
            {
                // Carpeta no existente
            }

            foreach (var file in fileInfo)
            {
                // Example: a.tmplog becomes Temp\a.smklog. Every occurrence of tmplog in the name
                // is replaced.
                string filePath = dstLog + @"\" + file.Name.Replace("tmplog","smklog");
                File.Move(file.FullName, filePath);
            }
        }
    }
}
