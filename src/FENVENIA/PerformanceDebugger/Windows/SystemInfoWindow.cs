/*
 * Prints a fixed set of hardware and graphics capabilities from Unity's SystemInfo as "name:
 * value" lines in a scroll view, grouped by 10-pixel gaps. The values are queried again on every
 * draw, and the scroll offset is the only state kept.
 */
using UnityEngine;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class SystemInfoWindow : BaseWindow
    {
        private Vector2 size = new Vector2(400, 200);
        /// <summary>
        /// Shared by every row: string.Format puts the label in {0} and the value in {1}, giving a
        /// line such as "System Memory Size: 16384".
        /// </summary>
        private string format = "{0}: {1}";
        private Vector2 position = Vector2.zero;

        protected override Vector2 WindowSize()
        {
            return size;
        }

        protected override void PrintWindow()
        {
            position = GUILayout.BeginScrollView(position);
            // SystemInfo reports both memory sizes in megabytes.
            GUILayout.Label(string.Format(format, "System Memory Size", SystemInfo.systemMemorySize));
            GUILayout.Label(string.Format(format, "Graphics Memory Size", SystemInfo.graphicsMemorySize));
            GUILayout.Space(10);

            GUILayout.Label(string.Format(format, "Graphics Device Name", SystemInfo.graphicsDeviceName));
            // Enums print by member name through ToString, so a device type shows as a name such
            // as Direct3D11; booleans print as True or False.
            GUILayout.Label(string.Format(format, "Graphics Device Type", SystemInfo.graphicsDeviceType));
            GUILayout.Label(string.Format(format, "Graphics Device Version", SystemInfo.graphicsDeviceVersion));
            GUILayout.Space(10);

            GUILayout.Label(string.Format(format, "Graphics Multi Thread", SystemInfo.graphicsMultiThreaded));
            // The shader level is the shader model times ten, so 50 means shader model 5.0.
            GUILayout.Label(string.Format(format, "Graphics Shader Level", SystemInfo.graphicsShaderLevel));
            GUILayout.Space(10);

            // copyTextureSupport is a flags enum, so several supported modes print as a
            // comma-separated list of names.
            GUILayout.Label(string.Format(format, "Support Texture Copy", SystemInfo.copyTextureSupport));
            GUILayout.Label(string.Format(format, "Support Render Target", SystemInfo.supportedRenderTargetCount));
            GUILayout.Label(string.Format(format, "Support Compute Shaders", SystemInfo.supportsComputeShaders));
            GUILayout.Label(string.Format(format, "Support Image Effects", SystemInfo.supportsImageEffects));
            GUILayout.Label(string.Format(format, "Support GPU Instancing", SystemInfo.supportsInstancing));
            GUILayout.Label(string.Format(format, "Support Shadows", SystemInfo.supportsShadows));
            GUILayout.Space(10);

            GUILayout.Label(string.Format(format, "Support 2D Array Textures", SystemInfo.supports2DArrayTextures));
            GUILayout.Label(string.Format(format, "Support 3D Textures", SystemInfo.supports3DTextures));
            GUILayout.Label(string.Format(format, "Support 3D Render Textres", SystemInfo.supports3DRenderTextures));
            GUILayout.Label(string.Format(format, "Support CubeMap Array", SystemInfo.supportsCubemapArrayTextures));
            GUILayout.Space(10);

            GUILayout.Label(string.Format(format, "Support Reserved ZBuffer", SystemInfo.usesReversedZBuffer));
            GUILayout.EndScrollView();
        }
    }
}
