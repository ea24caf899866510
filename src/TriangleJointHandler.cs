/*
 * Pairs each TriangleJointDescriptor in the model with a BindLocalRotation on the vehicle by their
 * order in the child search, making each triangle transform that binding's only target.
 */
using VehiclePhysics;
using UnityEngine;

public static class TriangleJointHandler {
    public static void Setup(VehicleBase vehicle, GameObject model)
    {
        var triangles = model.GetComponentsInChildren<TriangleJointDescriptor>();
        var triangleBindings = vehicle.GetComponentsInChildren<NorvoVia.BindLocalRotation>();

        // A count mismatch is only logged; the loop then pairs entries up to the shorter list.
        if (triangles.Length != triangleBindings.Length)
            Debug.LogError("BindLocalRotation must have the same number of appearances as TriangleJointDescriptor.");

        for (int i = 0; i < triangles.Length && i < triangleBindings.Length; i++)
        {
            triangleBindings[i].targets = new Transform[] { triangles[i].triangle };
        }
    }
}
