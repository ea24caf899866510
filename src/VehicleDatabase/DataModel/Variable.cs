/*
 * Stores one typed value for an item, keyed by a variable definition id. It keeps one slot per
 * supported kind, and varType says which slot is meaningful. CheckType guards every typed read and
 * write made through VariableValues and throws VehicleDatabaseException on a mismatch. Changing
 * the type through SetType or SetDefinition always wipes all slots back to defaults.
 */
using System;
using UnityEngine;

namespace VehicleDatabase.DataModel
{

    [Serializable]
    public class Variable
    {
        [SerializeField]
        private int id;
        [SerializeField]
        private int intValue;
        [SerializeField]
        private float floatValue;
        [SerializeField]
        private bool boolValue;
        [SerializeField]
        private string stringValue;
        [SerializeField]
        private UnityEngine.Object objectValue;
        /// <summary>
        /// SetDefault leaves this unchanged. A Variable built from an id alone keeps the enum's
        /// zero value, Float, until SetType is called.
        /// </summary>
        [SerializeField]
        private VariableDefinition.VariableType varType;

        #region Constructor

        public Variable(int id)
        {
            this.id = id;
            SetDefault();
        }

        /// <summary>
        /// A field-by-field copy. The object slot still refers to the same UnityEngine.Object
        /// instance.
        /// </summary>
        public Variable(Variable other)
        {
            id = other.id;
            intValue = other.intValue;
            floatValue = other.floatValue;
            stringValue = other.stringValue;
            boolValue = other.boolValue;
            objectValue = other.objectValue;
            varType = other.VarType;
        }

        /// <summary>
        /// Resets every value slot but not id or varType. Both constructors that set a type rely on
        /// this order.
        /// </summary>
        private void SetDefault()
        {
            intValue = 0;
            floatValue = 0f;
            stringValue = String.Empty;
            boolValue = false;
            objectValue = null;
        }

        #endregion

        #region Properties
        public int IntValue
        {
            get { return intValue; }
            set { intValue = value; }
        }

        public float FloatValue
        {
            get { return floatValue; }
            set { floatValue = value; }
        }

        public string StringValue
        {
            get { return stringValue; }
            set { stringValue = value; }
        }

        public bool BoolValue
        {
            get { return boolValue; }
            set { boolValue = value; }
        }

        public UnityEngine.Object ObjectValue
        {
            get { return objectValue; }
            set { objectValue = value; }
        }

        public VariableDefinition.VariableType VarType
        {
            get { return varType; }
        }

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        #endregion

        #region API

        /// <summary>
        /// The reset comes first, so retyping discards the old value. For example, IntValue 5
        /// followed by SetType(String) leaves IntValue 0 and StringValue empty.
        /// </summary>
        public void SetType(VariableDefinition.VariableType variableType)
        {
            SetDefault();
            varType = variableType;
        }

        /// <summary>
        /// Rebinds this entry to another definition: it takes the new id and type and clears the
        /// value.
        /// </summary>
        public void SetDefinition(VariableDefinition definition)
        {
            id = definition.id;
            SetType(definition.VarType);
        }

        /// <summary>
        /// Only the static type T is checked and the value is ignored. A call with T = object
        /// therefore passes only for Tag variables.
        /// </summary>
        public void CheckType<T>(T value)
        {
            CheckType(typeof(T));
        }

        /// <summary>
        /// Types must match exactly. object maps to Tag and UnityEngine.Object maps to Object, so
        /// passing a subclass such as GameObject as the Type throws.
        /// </summary>
        public void CheckType(Type type)
        {
            if (typeof(int) == type && IsInt)
                return;

            if (typeof(float) == type && IsFloat)
                return;

            if (typeof(string) == type && IsString)
                return;

            if (typeof(bool) == type && IsBool)
                return;

            if (typeof(object) == type && IsTag)
                return;

            if (typeof(UnityEngine.Object) == type && IsObject)
                return;


            throw new VehicleDatabaseException(string.Format("Type {0} and you are triying to access a {1}", VarType, type));
        }

        public bool IsInt
        {
            get
            {
                return varType == VariableDefinition.VariableType.Int;
            }
        }

        public bool IsFloat
        {
            get
            {
                return varType == VariableDefinition.VariableType.Float;
            }
        }

        public bool IsString
        {
            get
            {
                return varType == VariableDefinition.VariableType.String;
            }
        }

        public bool IsBool
        {
            get
            {
                return varType == VariableDefinition.VariableType.Bool;
            }
        }

        public bool IsTag
        {
            get
            {
                return varType == VariableDefinition.VariableType.Tag;
            }
        }

        public bool IsObject
        {
            get
            {
                return varType == VariableDefinition.VariableType.Object;
            }
        }

        /// <summary>
        /// Returns the active slot as text. A Tag type falls to the default case and returns an
        /// empty string. An Object slot uses Unity's bool conversion, so a null or destroyed object
        /// gives "None".
        /// </summary>
        public string ValueToString()
        {
            switch (VarType)
            {
                case VariableDefinition.VariableType.Float:
                    return FloatValue.ToString();
                case VariableDefinition.VariableType.Int:
                    return IntValue.ToString();
                case VariableDefinition.VariableType.String:
                    return StringValue;
                case VariableDefinition.VariableType.Bool:
                    return BoolValue.ToString();
                case VariableDefinition.VariableType.Object:
                    return ObjectValue ? ObjectValue.name : "None";
                default:
                    return string.Empty;
            }
        }


        #endregion
    }
}
