/*
 * Holds one array of compressed vertex ints; the finalizer only nulls that reference.
 */
using UnityEngine;
public class DeformableTerrainStatusData {
    public int [] VertexesCompressed;

    ~DeformableTerrainStatusData()
    {
        VertexesCompressed = null;
    }
}
