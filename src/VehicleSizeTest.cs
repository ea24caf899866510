using UnityEngine;
using VehiclePhysics;

/// <summary>
/// Editor helper that draws the computed vehicle bounds, with the front and back points as spheres
/// and the box as a cube.
/// </summary>
public class VehicleSizeTest : VehicleBehaviour
{
    public string layer = "Default";
    public Color color = Color.blue;
    private VehicleDynamics.VehicleSize vehicleSize;

    public override void OnEnableVehicle()
    {
        // Bounds are computed once on enable with the given layer, so later changes to the layer
        // field have no effect until the vehicle is enabled again.
        vehicleSize = new VehicleDynamics.VehicleSize(this.vehicle,layer);
    }

    public void OnDrawGizmos()
    {
        if(vehicleSize == null)
            return;
        Gizmos.color = color;
        Gizmos.DrawSphere(vehicleSize.GetFrontPosition(), 0.2f);
        Gizmos.DrawSphere(vehicleSize.GetBackPosition(), 0.2f);
        // Creates a rotation matrix using the vehicle's local to world matrix
        // Resets the gizmos coordinate system to that
        // In that way it's posible to use local position instead of world position
        Gizmos.matrix = vehicle.transform.localToWorldMatrix; 

        // Drawn in vehicle-local space, so the box turns with the vehicle; the matrix is reset
        // afterwards so other gizmos are not affected.
        Gizmos.DrawCube(vehicleSize.LocalCenter, vehicleSize.Size);
        Gizmos.matrix = Matrix4x4.identity;
    }
}
