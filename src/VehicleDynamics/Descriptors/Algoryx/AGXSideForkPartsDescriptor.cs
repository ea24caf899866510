/*
 * Same part references as the front-fork descriptor, under a separate component type.
 */
namespace VehicleDynamics.Descriptors.Algoryx
{
    public class AGXSideForkPartsDescriptor : AGXFrontForkPartsDescriptor { }
}
