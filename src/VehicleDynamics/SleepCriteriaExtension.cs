/*
 * Converts VehiclePhysics sleep criteria to the local enum by numeric cast.
 */
namespace VehicleDynamics
{
    public static class SleepCriteriaExtension
    {
        public static SleepCriteria Translate2SleepCriteria(this VehiclePhysics.VehicleBase.VehicleSleepCriteria me)
        {
            return (SleepCriteria) me;
        }
    }
    
}
