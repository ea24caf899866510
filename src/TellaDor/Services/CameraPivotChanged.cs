/*
 * A handler for a pivot change that receives the logic camera, the pivot and the pivot type.
 */
using TellaDor.Services.AWSCamera;

namespace TellaDor.Services
{
    public delegate void CameraPivotChanged(ILogicCamera camera, Pivot pivot, PIVOT_TYPE type);
}
