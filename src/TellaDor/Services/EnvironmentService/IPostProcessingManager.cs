/*
 * Post-processing contract that applies a daytime and reacts to an on/off toggle.
 */
namespace TellaDor.Services.EnvironmentService
{
    public interface IPostProcessingManager
    {
        void Apply(EnvironmentParams.TDaytime currentDaytime);

        void OnValueChanged(bool isOn);
    }
}
