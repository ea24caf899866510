/*
 * Serializable user vehicle built from one motor vehicle id, a list of trailer ids and a string
 * key, plus the inherited variable values. Copy chains through the base classes.
 */
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class UserVehicle : ItemWithVariables
    {
        #region Attributes

        public string key;

        /// <summary>
        /// Holds the id of an entry in UserData.motorVehicles. UserData.RemoveMotorVehicle
        /// reassigns it when that entry is deleted.
        /// </summary>
        public int motorVehicleId;

        public IntIdCollection trailersId = new IntIdCollection();

        #endregion

        #region API

        public void AddTrailer(int id)
        {
            trailersId.Add(id);
        }

        /// <summary>
        /// This takes a list position, not a trailer id, unlike AddTrailer.
        /// </summary>
        public void RemoveTrailer(int index)
        {
            trailersId.RemoveAt(index);
        }

        #endregion

        #region Overriden Methods

        public override void Copy<T>(T o)
        {
            // The base call copies id, name and variable values before the user vehicle fields are
            // copied.
            base.Copy(o);

            var other = o as UserVehicle;

            key = other.key;

            motorVehicleId = other.motorVehicleId;

            trailersId.CopyFrom(other.trailersId);
        }

        #endregion
    }

}
