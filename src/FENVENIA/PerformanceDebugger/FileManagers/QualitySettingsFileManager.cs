using FENVENIA.FileManager;
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.FileManagers
{
    /// <summary>
    /// Saves the current quality settings in a .pdqs file: the quality level's name, then each
    /// setting the quality window edits, in a fixed order.
    /// </summary>
    public class QualitySettingsFileManager
    {
        /// <summary>
        /// Creates the .pdqs file and writes the settings in a fixed order. That order and each
        /// value's type are the file's layout, so anything reading it back must follow the same
        /// sequence.
        /// </summary>
        public static void Write(string fileName)
        {
            FileWriterUtils.CreateFile(fileName, "pdqs");

            // The level is stored by its name, taken from the current level's index.
            FileWriterUtils.Write(QualitySettings.names[QualitySettings.GetQualityLevel()]);
            FileWriterUtils.Write(QualitySettings.pixelLightCount);
            // Enum settings are stored as their int values, so the numbering of each enum is part
            // of the format.
            FileWriterUtils.Write((int)QualitySettings.anisotropicFiltering);
            FileWriterUtils.Write(QualitySettings.antiAliasing);
            FileWriterUtils.Write(QualitySettings.realtimeReflectionProbes);
            FileWriterUtils.Write((int)QualitySettings.shadows);
            FileWriterUtils.Write((int)QualitySettings.shadowResolution);
            FileWriterUtils.Write((int)QualitySettings.shadowProjection);
            FileWriterUtils.Write(QualitySettings.shadowDistance);
            FileWriterUtils.Write(QualitySettings.shadowNearPlaneOffset);
            FileWriterUtils.Write(QualitySettings.shadowCascades);
            FileWriterUtils.Write(QualitySettings.shadowCascade2Split);
            FileWriterUtils.Write(QualitySettings.shadowCascade4Split);
            FileWriterUtils.Write(QualitySettings.lodBias);
            FileWriterUtils.Write(QualitySettings.maximumLODLevel);
            FileWriterUtils.Write(QualitySettings.vSyncCount);
            FileWriterUtils.Write(QualitySettings.maxQueuedFrames);

            // The writes above take no file argument; they go to the file CreateFile opened, which
            // is closed here.
            FileWriterUtils.CloseFile();
        }
    }
}
