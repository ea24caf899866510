/*
 * Message types for camera control: three empty classes select 2D, 3D or orthographic mode, and
 * two carry a zoom slider value or a movement on/off flag as read-only payloads.
 */
namespace TrainingManager.Signals
{
    public class Camera2DModeSignal
    {
    }

    public class Camera3DModeSignal
    {
    }

    public class CameraOrthoModeSignal
    {
    }

    public class CameraSliderZoom
    {
        public CameraSliderZoom(float value)
        {
            Value = value;
        }

        public float Value { get; private set; }    
    }

    public class CameraEnableMovement
    {
        public CameraEnableMovement(bool value)
        {
            Value = value;
        }

        public bool Value { get; private set; }
    }
}
