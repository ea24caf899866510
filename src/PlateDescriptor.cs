/*
 * Plate descriptor: sets the atlas category to PLATE and holds the texture offset lookups used by
 * PlateCreator.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlateDescriptor : VehicleTextureDescriptor
{
    public PlateDescriptor()
    {
        _vehicleTextureCategory = AtlasCategory.PLATE;
    }
    
    public static class OffsetTextures
    {
        /// <summary>
        /// Four columns a quarter apart across X; the rows give Y, 0.1 for car and 0.2 for
        /// motorbike.
        /// </summary>
        internal static Dictionary<OffsetColumn, float> OffsetX = new Dictionary<OffsetColumn, float>()
        {
            { OffsetColumn.ZERO, 0f },
            { OffsetColumn.ONE, 0.25f },
            { OffsetColumn.TWO, 0.5f },
            { OffsetColumn.THREE, 0.75f }
        };

        internal static Dictionary<OffsetRow, float> OffsetY = new Dictionary<OffsetRow, float>()
        {
            { OffsetRow.CAR, 0.1f },
            { OffsetRow.MOTORBIKE, 0.2f }
        };
    }
}
