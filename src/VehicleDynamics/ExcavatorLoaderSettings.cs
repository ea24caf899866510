/*
 * Settings for the openable-bucket excavator covering track blocking and the level cylinder.
 */
namespace VehicleDynamics
{
    public class ExcavatorLoaderSettings : ExcavatorSettings
    {
        public bool areTracksBlockingBucketOpening;
        public bool usesLevelCylinder;
    }
}
