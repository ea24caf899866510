using System;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Builds a PlayMaker FSM prefab in code, as the FSM asset held it: a GameObject with the FsmInjector and a
    /// PlayMakerFSM whose states hold the project's actions, added by class name and filled field by field (events by
    /// name, FSM variables by name, plain values). An action class that is not in the build is reported and its state
    /// keeps the rest, so the prefab still loads.
    /// </summary>
    public sealed class FsmBuilder
    {
        private static readonly Assembly Simulator = Assembly.Load("Assembly-CSharp");
        private static readonly Assembly Stand_ins = typeof(FsmStateAction).Assembly;

        public readonly GameObject GameObject;
        public readonly Fsm Fsm;

        public FsmBuilder(string objectName, string fsmName)
        {
            GameObject = new GameObject(objectName);
            PlayMakerFSM component = GameObject.AddComponent<PlayMakerFSM>();
            component.FsmName = fsmName;
            Fsm = component.Fsm;
            SceneBuilder.Add(GameObject, "FsmInjector");
        }

        /// <summary>
        /// An event of the FSM, by name.
        /// </summary>
        public static FsmEvent Event(string name)
        {
            return FsmEvent.GetFsmEvent(name);
        }

        /// <summary>
        /// A variable of this FSM: the same instance is handed to every action that names it.
        /// </summary>
        public T Var<T>(string name) where T : NamedVariable, new()
        {
            return Fsm.Variables.Get<T>(name);
        }

        /// <summary>
        /// An action of the project (or a stock PlayMaker action of the stand-ins) by class name, with its inspector
        /// fields given as name/value pairs; null when the class is not in the build.
        /// </summary>
        public static FsmStateAction Action(string className, params object[] fields)
        {
            Type type = Simulator.GetType(className) ?? Stand_ins.GetType(className);
            if (type == null)
            {
                Debug.LogWarning("player: FSM action " + className + " is not in the build; left out of its state");
                return null;
            }

            FsmStateAction action = (FsmStateAction)Activator.CreateInstance(type);
            action.Reset();
            for (int i = 0; i + 1 < fields.Length; i += 2)
            {
                SetField(action, (string)fields[i], fields[i + 1]);
            }

            return action;
        }

        /// <summary>
        /// Adds a state of the given actions (the ones not in the build are skipped).
        /// </summary>
        public FsmBuilder State(string name, params FsmStateAction[] actions)
        {
            FsmState state = Fsm.AddState(name);
            foreach (FsmStateAction action in actions)
            {
                if (action != null)
                {
                    state.AddAction(action);
                }
            }

            return this;
        }

        public FsmBuilder On(string fromState, string eventName, string toState)
        {
            Fsm.AddTransition(fromState, eventName, toState);
            return this;
        }

        public FsmBuilder Global(string eventName, string toState)
        {
            Fsm.AddGlobalTransition(eventName, toState);
            return this;
        }

        public GameObject Start(string startState)
        {
            Fsm.StartState = startState;
            return GameObject;
        }

        private static void SetField(object target, string name, object value)
        {
            FieldInfo info = null;
            for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
            {
                info = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }

            if (info == null)
            {
                Debug.LogWarning("player: " + target.GetType().Name + " has no field " + name);
                return;
            }

            if (value is string text && info.FieldType == typeof(FsmEvent))
            {
                value = Event(text);
            }
            else if (value is string enumName && info.FieldType.IsEnum)
            {
                value = Enum.Parse(info.FieldType, enumName);
            }
            else if (value != null && !info.FieldType.IsInstanceOfType(value))
            {
                // A plain value for an FSM variable field (a string for an FsmString, ...), as the inspector holds it.
                MethodInfo convert = info.FieldType.GetMethod("op_Implicit", new[] { value.GetType() });
                value = convert == null ? value : convert.Invoke(null, new[] { value });
            }

            info.SetValue(target, value);
        }
    }
}
