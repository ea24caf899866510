namespace TellaDor.Services
{
    using TellaDor.Services.AWSCamera;

    /// <summary>
    /// Raised by the camera services when the active camera moves to another pivot.
    /// </summary>
    public delegate void CameraPivotChanged(ILogicCamera logicCamera, Pivot pivot, PIVOT_TYPE type);

    /// <summary>
    /// Raised by the camera services once the logic camera has been created.
    /// </summary>
    public delegate void LogicCameraCreated();

    /// <summary>
    /// Raised by the camera services when the camera goes under (true) or out from (false) a ceiling.
    /// </summary>
    public delegate void CeilingChanged(bool isCeiling);
}
