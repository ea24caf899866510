/*
 * Root serializable store holding four collections: user vehicles, motor vehicles, trailers and
 * variable definitions. Its remove and change methods keep cross-references consistent: user
 * vehicles point at a motor vehicle id and at trailer ids, and every item holds values keyed by
 * variable definition id. RemoveAll empties all four collections.
 */
using System.Linq;
using System;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class UserData
    {
        public UserVehicleCollection userVehicles;
        public MotorVehicleCollection motorVehicles;
        public TrailerCollection trailers;
        public VariableDefinitionCollection variables;

        #region API

        public UserData()
        {
            userVehicles = new UserVehicleCollection();
            motorVehicles = new MotorVehicleCollection();
            trailers = new TrailerCollection();
            variables = new VariableDefinitionCollection();
        }

        public void RemoveUserVehicle(int id)
        {
            userVehicles.RemoveById(id);
        }

        public void RemoveMotorVehicle(int id)
        {
            motorVehicles.RemoveById(id);

            // This runs after the removal, so First() cannot return the deleted id. For example,
            // with motor vehicles 3, 5 and 8, removing 5 moves its users to 3; removing the last
            // one sets them to 0.
            var newMotorVehicleId = motorVehicles.IsEmpty() ? 0 : motorVehicles.First().id;

            // The Where query is evaluated lazily during the loop. Each user vehicle's id is
            // tested once before it is changed.
            var userVehiclesToUpdate = userVehicles.Where(us => us.motorVehicleId == id);
            foreach (var us in userVehiclesToUpdate)
            {
                us.motorVehicleId = newMotorVehicleId;
            }
        }

        public void RemoveTrailer(int id)
        {
            trailers.RemoveById(id);

            // The trailer id is removed from every user vehicle's trailer list through RemoveAll.
            userVehicles.ForEach(us => us.trailersId.RemoveAll(id));
        }

        public void RemoveVariable(int id)
        {
            variables.RemoveById(id);

            // Values for the deleted definition are dropped from all three item collections.
            // VariableValues.Remove ignores ids it does not hold.
            userVehicles.ForEach(us => us.values.Remove(id));

            motorVehicles.ForEach(mv => mv.values.Remove(id));

            trailers.ForEach(tv => tv.values.Remove(id));
        }

        public void ChangeVariableType(int id, VariableDefinition.VariableType varType)
        {
            variables.GetById(id).VarType = varType;

            // For every item that holds this id, the stored value is reset to defaults and
            // retyped, so old values are lost. Items without the id are left unchanged.
            userVehicles.ForEach(us => us.values.SetType(id, varType));

            motorVehicles.ForEach(mv => mv.values.SetType(id, varType));

            trailers.ForEach(tv => tv.values.SetType(id, varType));
        }

        public void RemoveAll()
        {
            userVehicles.Clear();
            motorVehicles.Clear();
            trailers.Clear();
            variables.Clear();
        }

        #endregion
    }
}
