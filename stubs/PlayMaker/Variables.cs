// Stand-in for PlayMaker's FSM variables: named values that actions read and write, found by name in FsmVariables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    public enum VariableType { Unknown = -1, Float, Int, Bool, GameObject, String, Vector2, Vector3, Color, Rect, Material, Texture, Quaternion, Object, Array, Enum }

    public interface INamedVariable
    {
        string Name { get; }
        bool UseVariable { get; set; }
        bool IsNone { get; }
        object RawValue { get; set; }
    }

    [Serializable]
    public abstract class NamedVariable : INamedVariable
    {
        public string Name { get; set; } = "";
        public bool UseVariable { get; set; }
        public bool IsNone { get; set; }
        public abstract object RawValue { get; set; }
        public abstract VariableType VariableType { get; }
        public Type ObjectType { get; set; }
        public string Tooltip { get; set; }
        public override string ToString() { return RawValue == null ? "None" : RawValue.ToString(); }
        public NamedVariable Clone() { return (NamedVariable)MemberwiseClone(); }
    }

    [Serializable]
    public abstract class NamedVariable<T> : NamedVariable
    {
        public virtual T Value { get; set; }
        public override object RawValue { get { return Value; } set { Value = value == null ? default(T) : (T)value; } }
        protected NamedVariable() { }
        protected NamedVariable(string name) { Name = name ?? ""; UseVariable = !string.IsNullOrEmpty(name); }
    }

    [Serializable]
    public class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { } public FsmFloat(string name) : base(name) { }
        public FsmFloat(FsmFloat source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.Float;
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    [Serializable]
    public class FsmInt : NamedVariable<int>
    {
        public FsmInt() { } public FsmInt(string name) : base(name) { }
        public FsmInt(FsmInt source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.Int;
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    [Serializable]
    public class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { } public FsmBool(string name) : base(name) { }
        public FsmBool(FsmBool source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.Bool;
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    [Serializable]
    public class FsmString : NamedVariable<string>
    {
        public FsmString() { Value = ""; } public FsmString(string name) : base(name) { Value = ""; }
        public FsmString(FsmString source) : base(source?.Name) { Value = source?.Value ?? ""; }
        public override VariableType VariableType => VariableType.String;
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
        public static bool IsNullOrEmpty(FsmString s) { return s == null || s.IsNone || string.IsNullOrEmpty(s.Value); }
    }

    [Serializable]
    public class FsmObject : NamedVariable<UnityEngine.Object>
    {
        public FsmObject() { } public FsmObject(string name) : base(name) { }
        public FsmObject(FsmObject source) : base(source?.Name) { if (source != null) { Value = source.Value; ObjectType = source.ObjectType; } }
        public override VariableType VariableType => VariableType.Object;
        public static implicit operator FsmObject(UnityEngine.Object value) { return new FsmObject { Value = value }; }
    }

    [Serializable]
    public class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { } public FsmGameObject(string name) : base(name) { }
        public FsmGameObject(FsmGameObject source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.GameObject;
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    [Serializable]
    public class FsmVector2 : NamedVariable<Vector2>
    {
        public FsmVector2() { } public FsmVector2(string name) : base(name) { }
        public FsmVector2(FsmVector2 source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.Vector2;
        public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
    }

    [Serializable]
    public class FsmVector3 : NamedVariable<Vector3>
    {
        public FsmVector3() { } public FsmVector3(string name) : base(name) { }
        public FsmVector3(FsmVector3 source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.Vector3;
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    [Serializable]
    public class FsmQuaternion : NamedVariable<Quaternion>
    {
        public FsmQuaternion() { Value = new Quaternion(0f, 0f, 0f, 1f); } public FsmQuaternion(string name) : base(name) { Value = new Quaternion(0f, 0f, 0f, 1f); }
        public FsmQuaternion(FsmQuaternion source) : base(source?.Name) { Value = source != null ? source.Value : new Quaternion(0f, 0f, 0f, 1f); }
        public override VariableType VariableType => VariableType.Quaternion;
        public static implicit operator FsmQuaternion(Quaternion value) { return new FsmQuaternion { Value = value }; }
    }

    [Serializable]
    public class FsmColor : NamedVariable<Color>
    {
        public FsmColor() { } public FsmColor(string name) : base(name) { }
        public FsmColor(FsmColor source) : base(source?.Name) { if (source != null) Value = source.Value; }
        public override VariableType VariableType => VariableType.Color;
        public static implicit operator FsmColor(Color value) { return new FsmColor { Value = value }; }
    }

    [Serializable]
    public class FsmEnum : NamedVariable<Enum>
    {
        private Type enumType;
        public FsmEnum() { } public FsmEnum(string name) : base(name) { }
        public FsmEnum(string name, Type enumType, int intValue) : base(name) { EnumType = enumType; Value = (Enum)Enum.ToObject(enumType, intValue); }
        public FsmEnum(FsmEnum source) : base(source?.Name) { if (source != null) { enumType = source.enumType; Value = source.Value; } }
        public Type EnumType { get { return enumType ?? Value?.GetType(); } set { enumType = value; if (value != null && (Value == null || Value.GetType() != value)) Value = (Enum)Enum.ToObject(value, 0); } }
        public override Enum Value { get { return base.Value; } set { base.Value = value; if (value != null) enumType = value.GetType(); } }
        public int IntValue => Value == null ? 0 : Convert.ToInt32(Value);
        public override VariableType VariableType => VariableType.Enum;
        public static implicit operator FsmEnum(Enum value) { return new FsmEnum { Value = value }; }
    }

    [Serializable]
    public class FsmArray : NamedVariable<object[]>
    {
        public FsmArray() { Value = new object[0]; } public FsmArray(string name) : base(name) { Value = new object[0]; }
        public VariableType ElementType { get; set; }
        public int Length => Value == null ? 0 : Value.Length;
        public object[] Values { get { return Value; } set { Value = value; } }
        public object Get(int index) { return Value[index]; }
        public void Set(int index, object value) { Value[index] = value; }
        public void Resize(int size) { var v = Value; Array.Resize(ref v, size); Value = v; }
        public override VariableType VariableType => VariableType.Array;
    }

    [Serializable]
    public class FsmVar
    {
        public string variableName = "";
        public NamedVariable NamedVar { get; set; }
        public VariableType Type { get; set; } = VariableType.Unknown;
        public object GetValue() { return NamedVar?.RawValue; }
        public void SetValue(object value) { if (NamedVar != null) NamedVar.RawValue = value; }
    }

    [Serializable]
    public class FsmVariables
    {
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();
        static FsmVariables() { FrameLoop.OnReset += () => GlobalVariables.Clear(); }
        public void Clear() { variables.Clear(); }

        public NamedVariable[] GetAllNamedVariables() { return new List<NamedVariable>(variables.Values).ToArray(); }
        public bool Contains(string name) { return name != null && variables.ContainsKey(name); }
        public void Add(NamedVariable variable) { variable.UseVariable = true; variables[variable.Name] = variable; }
        public NamedVariable GetVariable(string name) { NamedVariable v; return name != null && variables.TryGetValue(name, out v) ? v : (this != GlobalVariables ? GlobalVariables.GetVariable(name) : null); }
        public NamedVariable FindVariable(string name) { return GetVariable(name); }

        // Finds the variable of that name and kind here or among the globals; an unknown name makes a new variable of this FSM.
        public T Get<T>(string name) where T : NamedVariable, new()
        {
            var found = GetVariable(name) as T;
            if (found != null) return found;
            var made = new T { Name = name ?? "" };
            Add(made);
            return made;
        }

        public T Find<T>(string name) where T : NamedVariable { return GetVariable(name) as T; }

        public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
        public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmObject GetFsmObject(string name) { return Get<FsmObject>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
        public FsmVector2 GetFsmVector2(string name) { return Get<FsmVector2>(name); }
        public FsmVector3 GetFsmVector3(string name) { return Get<FsmVector3>(name); }
        public FsmQuaternion GetFsmQuaternion(string name) { return Get<FsmQuaternion>(name); }
        public FsmColor GetFsmColor(string name) { return Get<FsmColor>(name); }
        public FsmEnum GetFsmEnum(string name) { return Get<FsmEnum>(name); }
        public FsmArray GetFsmArray(string name) { return Get<FsmArray>(name); }

        public FsmFloat FindFsmFloat(string name) { return Find<FsmFloat>(name); }
        public FsmInt FindFsmInt(string name) { return Find<FsmInt>(name); }
        public FsmBool FindFsmBool(string name) { return Find<FsmBool>(name); }
        public FsmString FindFsmString(string name) { return Find<FsmString>(name); }
        public FsmObject FindFsmObject(string name) { return Find<FsmObject>(name); }
        public FsmGameObject FindFsmGameObject(string name) { return Find<FsmGameObject>(name); }
        public FsmVector3 FindFsmVector3(string name) { return Find<FsmVector3>(name); }
        public FsmEnum FindFsmEnum(string name) { return Find<FsmEnum>(name); }
    }
}
