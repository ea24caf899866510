/*
 * Exposes a serialized list of transforms; its Start does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class AGXMultipleTransformsDescriptor : MonoBehaviour
{
    public List<Transform> Transforms;

    void Start()
    {
    }
}
