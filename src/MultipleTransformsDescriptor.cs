/*
 * Inspector-filled list of transforms, with no behavior of its own.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultipleTransformsDescriptor : MonoBehaviour
{
    public List<Transform> transforms;
}
