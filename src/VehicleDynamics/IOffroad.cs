using System;

namespace VehicleDynamics
{
    /// <summary>
    /// OnOffroad passes how many wheels are off road, while OnOnroad carries no count.
    /// </summary>
    public interface IOffroad
    {
        #region Properties
        /// <summary>
        /// checks the vehicle state
        /// </summary>
        bool IsOffroad { get; }
        #endregion Properties

        #region Action EVENTS
        /// <summary>
        /// Action on wheel off road
        /// int: amount of wheels off road
        /// </summary>
        event Action<int> OnOffroad;
        /// <summary>
        /// Action on wheel on road
        /// </summary>
        event Action OnOnroad;
        #endregion Action EVENTS
    }
}
