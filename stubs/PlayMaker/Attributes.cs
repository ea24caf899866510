// Stand-in for PlayMaker's action attributes (editor hints; kept as plain data) and their enums.
using System;

namespace HutongGames.PlayMaker
{
    public enum ActionCategory
    {
        Animation, Animator, Application, Array, Audio, Camera, Character, Color, Convert, Debug, Device, Effects, Enum,
        GameObject, GUI, GUIElement, GUILayout, Input, Level, Lights, Logic, Material, Math, Movement, Network, Physics,
        Physics2D, Quaternion, Rect, Renderer, ScriptControl, StateMachine, String
    }

    public enum UIHint
    {
        None, TextArea, Behaviour, Script, Method, Coroutine, Animation, Tag, Layer, Description, Variable, ScriptComponent,
        Comment, NamedColor, NamedTexture, FsmName, FsmEvent, FsmFloat, FsmInt, FsmBool, FsmString, FsmVector3,
        FsmGameObject, FsmColor, FsmRect, FsmMaterial, FsmTexture, FsmQuaternion, FsmObject, FsmVector2, FsmEnum
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActionCategoryAttribute : Attribute
    {
        public string Category { get; }
        public ActionCategoryAttribute(string category) { Category = category; }
        public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
    }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class TooltipAttribute : Attribute
    {
        public string Text { get; }
        public TooltipAttribute(string text) { Text = text; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class UIHintAttribute : Attribute
    {
        public UIHint Hint { get; }
        public UIHintAttribute(UIHint hint) { Hint = hint; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RequiredFieldAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ObjectTypeAttribute : Attribute
    {
        public Type ObjectType { get; }
        public ObjectTypeAttribute(Type objectType) { ObjectType = objectType; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class ActionSectionAttribute : Attribute
    {
        public string Section { get; }
        public ActionSectionAttribute(string section) { Section = section; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class ActionTargetAttribute : Attribute
    {
        public Type ObjectType { get; }
        public string FieldName { get; }
        public bool AllowPrefabs { get; }
        public ActionTargetAttribute(Type objectType, string fieldName = "", bool allowPrefabs = false) { ObjectType = objectType; FieldName = fieldName; AllowPrefabs = allowPrefabs; }
    }
}
