/*
 * Holds the list of Variables for one item, looked up by variable id. Each typed Write finds the
 * entry for a definition, creating it when absent, runs the type check in Variable.CheckType, and
 * then assigns the value through a setter delegate. Read methods run the same check and return the
 * slot. The overrides connect this list to IdCollection's id-based operations, where items passed
 * in are VariableDefinitions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    [Serializable]
    public class VariableValues : IdCollection<Variable>
    {
        #region Get

        /// <summary>
        /// Only the definition's id is used. Its type is not compared with the stored one.
        /// </summary>
        public Variable GetByDefinition(VariableDefinition definition)
        {
            return GetById(definition.id);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the first entry with a matching id, or null when none exists.
        /// </summary>
        public Variable GetById(int id)
        {
            return this.FirstOrDefault(var => var.Id == id);
        }

        /// <summary>
        /// Creates the Variable given the VariableDefinition and returns it
        /// </summary>
        /// <param name="definition">Variable definition</param>
        /// <returns>The Variable created</returns>
        public Variable Create(VariableDefinition definition)
        {
            // The id and type come from the definition, and SetType leaves the value at its
            // defaults.
            Variable createdVariable = new Variable(definition.id);
            createdVariable.SetType(definition.VarType);

            AddUnique(createdVariable);

            return createdVariable;
        }

        public void SetType(int id, VariableDefinition.VariableType varType)
        {
            // The Exists check means ids that are not present are skipped silently.
            if (Exists(id))
            {
                var variable = GetById(id);
                variable.SetType(varType);
            }
        }

        #region Write

        /// <summary>
        /// Adds variable with an int value, creates the variable if it does not exists.
        /// </summary>
        /// <param name="definition">Identifies the variable to write and contains the type of the value</param>
        /// <param name="value">Value to set</param>
        public void Write(VariableDefinition definition, int value)
        {
            // This overload and the ones below only choose the setter. The T they pass to the
            // private Write picks the type that the check must match: an int value requires an Int
            // variable, otherwise CheckType throws.
            Write(definition, (v, x) => v.IntValue = x, value);
        }

        public void Write(Variable var, int value)
        {
            Write(var, (v, x) => v.IntValue = x, value);
        }

        /// <summary>
        /// Adds variable with a float value, creates the variable if it does not exists.
        /// </summary>
        /// <param name="definition">Identifies the variable to write and contains the type of the value</param>
        /// <param name="value">Value to set</param>
        public void Write(VariableDefinition definition, float value)
        {
            Write(definition, (v, x) => v.FloatValue = x, value);
        }

        public void Write(Variable var, float value)
        {
            Write(var, (v, x) => v.FloatValue = x, value);
        }

        /// <summary>
        /// Adds variable with a string value, creates the variable if it does not exists.
        /// </summary>
        /// <param name="definition">Identifies the variable to write and contains the type of the value</param>
        /// <param name="value">Value to set</param>
        public void Write(VariableDefinition definition, string value)
        {
            Write(definition, (v, x) => v.StringValue = x, value);
        }

        public void Write(Variable var, string value)
        {
            Write(var, (v, x) => v.StringValue = x, value);
        }

        /// <summary>
        /// Adds variable with a bool value, creates the variable if it does not exists.
        /// </summary>
        /// <param name="definition">Identifies the variable to write and contains the type of the value</param>
        /// <param name="value">Value to set</param>
        public void Write(VariableDefinition definition, bool value)
        {
            Write(definition, (v, x) => v.BoolValue = x, value);
        }

        public void Write(Variable var, bool value)
        {
            Write(var, (v, x) => v.BoolValue = x, value);
        }

        public void Write(VariableDefinition definition, UnityEngine.Object value)
        {
            Write(definition, (v, x) => v.ObjectValue = x, value);
        }

        public void Write(Variable var, UnityEngine.Object value)
        {
            Write(var, (v, x) => v.ObjectValue = x, value);
        }

        /// <summary>
        /// Passes no setter and a null object. This only creates or finds the entry and checks that
        /// its type is Tag.
        /// </summary>
        public void Write(VariableDefinition definition)
        {
            Write<object>(definition, null, null);
        }

        private void Write<T>(VariableDefinition definition, Action<Variable, T> setAction, T value)
        {
            // A missing entry is created with the definition's type before the check runs.
            Variable variable = GetByDefinition(definition) ?? Create(definition);
            Write(variable, setAction, value);
        }

        private void Write<T>(Variable var, Action<Variable, T> setAction, T value)
        {
            // The check comes first, so a mismatched write throws before anything is assigned. The
            // null-conditional call lets the Tag overload skip assignment.
            var.CheckType(value);
            setAction?.Invoke(var, value);
        }

        #endregion

        #region Exists

        public bool Exists(VariableDefinition definition)
        {
            return Exists(definition.id);
        }

        public bool Exists(int id)
        {
            // This is a linear scan, as GetById is.
            return this.Any(value => value.Id == id);
        }

        #endregion

        #region Read

        /// <summary>
        /// GetById returns null for an unknown id, and that null is passed on to ReadInt.
        /// </summary>
        public int ReadInt(int variableId)
        {
            return ReadInt(GetById(variableId));
        }

        public int ReadInt(Variable var)
        {
            return Read(var, x => x.IntValue);
        }

        public int ReadInt(VariableDefinition definition)
        {
            return Read(definition, x => x.IntValue);
        }

        public float ReadFloat(int variableId)
        {
            return ReadFloat(GetById(variableId));
        }

        public float ReadFloat(Variable var)
        {
            return Read(var, x => x.FloatValue);
        }

        public float ReadFloat(VariableDefinition definition)
        {
            return Read(definition, x => x.FloatValue);
        }

        public string ReadString(int variableId)
        {
            return ReadString(GetById(variableId));
        }

        public string ReadString(Variable var)
        {
            return Read(var, x => x.StringValue);
        }

        public string ReadString(VariableDefinition definition)
        {
            return Read(definition, x => x.StringValue);
        }

        public bool ReadBool(int variableId)
        {
            return ReadBool(GetById(variableId));
        }

        public bool ReadBool(Variable var)
        {
            return Read(var, x => x.BoolValue);
        }

        public bool ReadBool(VariableDefinition definition)
        {
            return Read(definition, x => x.BoolValue);
        }

        public UnityEngine.Object ReadObject(int variableId)
        {
            return ReadObject(GetById(variableId));
        }

        public UnityEngine.Object ReadObject(Variable var)
        {
            return Read(var, x => x.ObjectValue);
        }

        public UnityEngine.Object ReadObject(VariableDefinition definition)
        {
            return Read(definition, x => x.ObjectValue);
        }

        private T Read<T>(VariableDefinition definition, Func<Variable, T> getValue)
        {
            // Unlike Write, a read by definition never creates an entry.
            var variable = GetByDefinition(definition);
            if (variable != null)
            {
                return Read(variable, getValue);
            }

            // Thrown when this item has no value for the definition.
            throw new VehicleDatabaseException(string.Format("{0} has not been written", definition));
        }

        private T Read<T>(Variable var, Func<Variable, T> getValue)
        {
            // Checks typeof(T), so ReadObject requires an Object variable and ReadInt requires an
            // Int variable.
            var.CheckType(typeof(T));

            return getValue(var);
        }

        #endregion

        #region Remove

        public void Remove(VariableDefinition definition)
        {
            Remove(definition.id);
        }

        public void Remove(int id)
        {
            // Removing an absent id does nothing. Otherwise the matching Variable is removed
            // through the inherited Remove.
            if (Exists(id))
            {
                Remove(GetById(id));
            }
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Clears this list and then adds a new Variable made with the copy constructor for each
        /// entry in other. Later edits to either list do not affect the other's Variable objects.
        /// </summary>
        public override void CopyFrom(ListWrapper<Variable> other)
        {
            list.Clear();
            foreach (var id in other)
            {
                list.Add(new Variable(id));
            }
        }

        public override IEnumerable<int> GetIds()
        {
            return this.Select<Variable, int>(var => var.Id);
        }

        public override int GetIdByIndex(int index)
        {
            return this[index].Id;
        }

        /// <summary>
        /// Only VariableDefinition items create an entry. Any other Item is ignored.
        /// </summary>
        public override void AddIdFromItem(Item item)
        {
            var variableDefinition = item as VariableDefinition;
            if (variableDefinition != null)
            {
                Create(variableDefinition);
            }
        }

        public override bool ExistsId(int id)
        {
            return Exists(id);
        }

        /// <summary>
        /// Returns false and changes nothing if the item's id is already present. For example, with
        /// ids 1 and 2 held, rebinding index 0 to an item with id 2 fails.
        /// </summary>
        public override bool SetUniqueIdFromItem(int index, Item item)
        {
            if (Exists(item.id))
            {
                return false;
            }

            SetIdFromItem(index, item);
            return true;
        }

        public override void SetIdFromItem(int index, Item item)
        {
            // This is a direct cast, so an Item that is not a VariableDefinition throws
            // InvalidCastException. A null slot at the index is skipped.
            var variableDefinition = (VariableDefinition)item;
            var variable = this[index];
            if (variable != null)
            {
                variable.SetDefinition(variableDefinition);
            }
        }

        #endregion

        #endregion
    }
}
