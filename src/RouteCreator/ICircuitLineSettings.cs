/*
 * Declares a circuit line node's id, owning line id, position and render-path flag.
 */
using UnityEngine;

namespace RouteCreator
{
    public interface ICircuitLineSettings
    {
        int Id { get; set; }
        int BelongingLineId { get; set; }
        Vector3 Nodepos { get; set; }
        bool IsPartOfLineRenderPath { get; set; }
    }
}
