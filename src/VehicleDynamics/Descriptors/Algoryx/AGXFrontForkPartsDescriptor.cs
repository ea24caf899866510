/*
 * Inspector-filled set of scene references to a fork vehicle's chassis, fork parts, mast columns
 * and wheels, exposed as public fields for other components to read. The component itself holds no
 * logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace VehicleDynamics.Descriptors.Algoryx
{
    public class AGXFrontForkPartsDescriptor : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps values saved under the earlier field names, so renaming these
        /// fields doesn't blank assigned references.
        /// </summary>
        [Header("Vehicle")]
        [FormerlySerializedAs("ChasisMesh")]
        public GameObject Chasis;

        [Header("Fork")]
        [FormerlySerializedAs("RightForkNailMesh")]
        public GameObject RightForkNail;
        [FormerlySerializedAs("LeftForkNailMesh")]
        public GameObject LeftForkNail;
        public GameObject OuterRightForkNail;
        public GameObject OuterLeftForkNail;
        [FormerlySerializedAs("BackMesh")]
        public GameObject Back;

        [Header("Mast")]
        [FormerlySerializedAs("IntColumnMesh")]
        public GameObject IntColumn;
        [FormerlySerializedAs("MidColumnMesh")]
        public GameObject MidColumn;
        [FormerlySerializedAs("ExtColumnMesh")]
        public GameObject ExtColumn;

        [Header("Wheels")]
        public List<Transform> Wheels;
    }
}
