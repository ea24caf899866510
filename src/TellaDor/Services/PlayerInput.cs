/*
 * Input profiles; Default is 0, and several members are followed directly by an SB-suffixed twin,
 * such as Automotive and AutomotiveSB.
 */
namespace TellaDor.Services
{
    public enum PlayerInput
    {
        Default,
        Production,
        ObrirexBike,
        SnowplowSim,
        MaquSim,
        TrainingManager,
        Automotive,
        AutomotiveSB,
        OnlyBabel,
        OnlyBabelSB,
        EventsSIM,
        EventsSIMSB,
        Military,
        OnlyBabelMilitary
    }
}
