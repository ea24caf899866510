using UnityEngine;

/// <summary>
/// Maps between vehicle axes in [-1,1] and platform values in [0,1], where 0.5 is neutral.
/// </summary>
public class OutputTo3DofConverter
{
    #region Acceleration

    /// <summary>
    /// Source values range: [-1,1]
    /// Destination values range: [0,1] (Agony Values)
    /// </summary>
    /// <param name="acceleration">Input values.</param>
    /// <returns>Out acceleration.</returns>
    public static Vector3 To3DofAcceleration(Vector3 acceleration)
    {
        // Platform x is the negated vehicle z, so z = 1 maps to x = 0. Platform y and z come from
        // vehicle x and y. Example: x = -1 becomes y = 0.
        return new Vector3(
			MathUtils.Scale(-1 * acceleration.z, -1, 1, 0, 1),
            MathUtils.Scale(acceleration.x, -1, 1, 0, 1),
            MathUtils.Scale(acceleration.y, -1, 1, 0, 1));
    }

    #endregion

    #region Rotation

    /// <summary>
    /// Source values range: [-1,1]
    /// Destination values range: [0,1] (Agony Values)
    /// </summary>
    /// <param name="rotation">Input values.</param>
    /// <returns>Out pitch.</returns>
    public static Vector2 To3DofPitch(Vector2 rotation)
    {
        rotation.x = MathUtils.Scale(rotation.x, -1f, 1, 0, 1);
        rotation.y = MathUtils.Scale(rotation.y, -1f, 1, 0, 1);
        return rotation;
    }

    /// <summary>
    /// Source values range: [-1,1]
    /// Destination values range: [0,1] (Agony Values)
    /// </summary>
    /// <param name="pitch">Input values.</param>
    /// <returns>Out pitch.</returns>
    public static float To3DofPitch(float pitch)
    {
        return MathUtils.Scale(pitch, -1f, 1, 0, 1);
    }

    #endregion

    #region To vehicle


    /// <summary>
    /// Source values range: [0,1] (Agony Values)
    /// Destination values range: [-inf,inf]
    /// </summary>
    /// <param name="dofAcceleration">Input values.</param>
    /// <returns>Out acceleration.</returns>
    public static Vector3 ToVehicleAcceleration(Vector3 dofAcceleration)
    {
        return new Vector3(
            MathUtils.Scale(dofAcceleration.y, 0, 1, -1, 1),
            MathUtils.Scale(dofAcceleration.z, 0, 1, -1, 1),
            -1 * MathUtils.Scale(dofAcceleration.x, 0, 1, -1, 1)
            );
    }

    #endregion
}
