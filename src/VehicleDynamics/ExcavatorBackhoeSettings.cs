/*
 * Backhoe settings type that adds nothing to ExcavatorSettings.
 */
namespace VehicleDynamics
{
    public class ExcavatorBackhoeSettings : ExcavatorSettings
    {
    }
}
