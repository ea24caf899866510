using System;
using UnityEngine;

namespace VehicleDatabase.DataModel
{
    /// <summary>
    /// Contains Id and Name to Identify a variable in VariableValues class
    /// Also implements the VariableType of the variable (int, float, string, bool)
    /// </summary>
    [Serializable]
    public class VariableDefinition : Item
    {
        #region Types

        /// <summary>
        /// Each member maps to one accessor type in Variable.CheckType. Tag matches object and has
        /// no stored value of its own.
        /// </summary>
        public enum VariableType
        {
            Float,
            Int,
            String,
            Bool,
            Tag,
            Object
        }

        #endregion

        #region Properties

        /// <summary>
        /// Changing this directly does not update existing Variables. UserData.ChangeVariableType
        /// also resets them in every item.
        /// </summary>
        [SerializeField]
        private VariableType varType;
        public VariableType VarType
        {
            get { return varType; }
            set { varType = value; }
        }

        #endregion
    }
}
