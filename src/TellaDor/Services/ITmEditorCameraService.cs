/*
 * TmCameraModes values are single bits 1, 2 and 4, so they can be OR-combined, for example to 3
 * for Mode2D|Mode3D. The service changes the mode and toggles a named layer or the vegetation.
 */
namespace TellaDor.Services
{
    public enum TmCameraModes
    {
        Mode2D = 1 << 0,
        Mode3D = 1 << 1,
        ModeOrthographic = 1 << 2
    }

    public interface ITmEditorCameraService
    {
        void ChangeCameraMode(TmCameraModes cameraMode);
        void ToggleCameraLayer(string layer);
        void ToggleVegetation();
    }
}
