/*
 * Describes one box face by its identifier, plane and center point.
 */
using UnityEngine;

namespace RTG {
public struct BoxFaceDesc {
    public BoxFace  Face;
    public Plane    Plane;
    public Vector3  Center;
}

} // Namespace RTG
