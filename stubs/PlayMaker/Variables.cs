// Stand-in for PlayMaker's FSM variables: named values that actions read and write, found by name in FsmVariables.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// This stub ends at Object; PlayMaker's VariableType goes on with Array and Enum.
    /// </summary>
    public enum VariableType { Unknown = -1, Float, Int, Bool, GameObject, String, Vector2, Vector3, Color, Rect, Material, Texture, Quaternion, Object }

    public interface INamedVariable
    {
        string Name { get; }
    }

    [Serializable]
    public abstract class NamedVariable : INamedVariable
    {
        public string Name { get; set; } = "";
        public bool UseVariable { get; set; }
        public abstract object RawValue { get; set; }
        public override string ToString() { return RawValue == null ? "None" : RawValue.ToString(); }
        public NamedVariable Clone() { return (NamedVariable)MemberwiseClone(); }
    }

    [Serializable]
    public abstract class NamedVariable<T> : NamedVariable
    {
        public virtual T Value { get; set; }
        public override object RawValue { get { return Value; } set { Value = value == null ? default(T) : (T)value; } }
        protected NamedVariable() { }
    }

    [Serializable]
    public class FsmFloat : NamedVariable<float>
    {
        public FsmFloat() { }
        public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
    }

    [Serializable]
    public class FsmInt : NamedVariable<int>
    {
        public FsmInt() { }
        public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
    }

    [Serializable]
    public class FsmBool : NamedVariable<bool>
    {
        public FsmBool() { }
        public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
    }

    [Serializable]
    public class FsmString : NamedVariable<string>
    {
        public FsmString() { Value = ""; }
        public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
    }

    [Serializable]
    public class FsmObject : NamedVariable<UnityEngine.Object>
    {
        public FsmObject() { }
        public static implicit operator FsmObject(UnityEngine.Object value) { return new FsmObject { Value = value }; }
    }

    [Serializable]
    public class FsmGameObject : NamedVariable<GameObject>
    {
        public FsmGameObject() { }
        public static implicit operator FsmGameObject(GameObject value) { return new FsmGameObject { Value = value }; }
    }

    [Serializable]
    public class FsmVector2 : NamedVariable<Vector2>
    {
        public FsmVector2() { }
        public static implicit operator FsmVector2(Vector2 value) { return new FsmVector2 { Value = value }; }
    }

    [Serializable]
    public class FsmVector3 : NamedVariable<Vector3>
    {
        public FsmVector3() { }
        public static implicit operator FsmVector3(Vector3 value) { return new FsmVector3 { Value = value }; }
    }

    [Serializable]
    public class FsmQuaternion : NamedVariable<Quaternion>
    {
        public FsmQuaternion() { Value = new Quaternion(0f, 0f, 0f, 1f); }
        public static implicit operator FsmQuaternion(Quaternion value) { return new FsmQuaternion { Value = value }; }
    }

    [Serializable]
    public class FsmEnum : NamedVariable<Enum>
    {
        private Type enumType;
        public FsmEnum() { }
        public override Enum Value { get { return base.Value; } set { base.Value = value; if (value != null) enumType = value.GetType(); } }
        public static implicit operator FsmEnum(Enum value) { return new FsmEnum { Value = value }; }
    }

    [Serializable]
    public class FsmVar
    {
        public string variableName = "";
        public NamedVariable NamedVar { get; set; }
        public VariableType Type { get; set; } = VariableType.Unknown;
    }

    [Serializable]
    public class FsmVariables
    {
        public static FsmVariables GlobalVariables { get; } = new FsmVariables();
        private readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();
        static FsmVariables() { FrameLoop.OnReset += () => GlobalVariables.Clear(); }
        public void Clear() { variables.Clear(); }
        public bool Contains(string name) { return name != null && variables.ContainsKey(name); }
        public void Add(NamedVariable variable) { variable.UseVariable = true; variables[variable.Name] = variable; }
        public NamedVariable GetVariable(string name) { NamedVariable v; return name != null && variables.TryGetValue(name, out v) ? v : (this != GlobalVariables ? GlobalVariables.GetVariable(name) : null); }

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
        public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
        public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
        public FsmObject GetFsmObject(string name) { return Get<FsmObject>(name); }
        public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
        public FsmString FindFsmString(string name) { return Find<FsmString>(name); }
    }
}
