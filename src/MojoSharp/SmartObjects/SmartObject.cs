/*
 * Base Unity component that runs compiled script bytecode when named events fire. Zenject
 * injection stores the DI container and subscribes the object to the orchestrator for
 * InitializeInScene. InitializeInScene loads the attached components and initializes the private
 * VirtualMachine once, then injects the container into the machine. AddMethod binds bytecode to an
 * event name, and Execute runs it at most once per frame; Update clears that per-frame flag.
 * Subclasses call Execute from their SmartMethod-marked methods.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Common;
using MojoSharp.Compilator;
using MojoSharp.Machine;
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.SmartObjects
{
    public abstract class SmartObject : MonoBehaviour, IInitializeInScene
    {
        private Dictionary<string, ByteCode> scripts = new Dictionary<string, ByteCode>();
        private Dictionary<Type, Component> components = new Dictionary<Type, Component>();
        private VirtualMachine virtualMachine = new VirtualMachine();
        private string lastExecutedMethod = "None";

        [SerializeField]
        private GameObject parentObject;

        public GameObject ParentObject
        {
            get => parentObject;
            set => parentObject = value;
        }
        
        private DiContainer _container;
        private bool frameExecuted;

        [Inject]
        private void InjectMachine(DiContainer container, IOrchestrator orchestrator)
        {
            _container = container;
            SubscribeToFlow(orchestrator);
        }

        public void SubscribeToFlow(IOrchestrator orchestrator)
        {
            orchestrator.SubscribeInitializeInScene(this);
        }

        private bool initialized;

        public virtual void InitializeInScene()
        {
            Init();
            virtualMachine.Inject(_container);
        }
        
        private void Init()
        {
            // Repeat calls stop here, so components load and the machine initializes only once.
            // The injection in InitializeInScene still runs on every call.
            if (initialized) return;
            initialized = true;
            LoadComponents();
            virtualMachine.Init();
        }

        private void LoadComponents()
        {
            foreach (Component component in GetComponents<Component>())
            {
                // Keyed by exact runtime type, so a second component of the same type replaces the
                // first. GetSmartComponent<T> only finds components whose exact type is T.
                components[component.GetType()] = component;
            }
        }

        public virtual void Update()
        {
            if (!initialized) return;
            // Before initialization the flag is left as is. Afterwards each Update allows one more
            // Execute.
            frameExecuted = false;
        }

        public List<string> GetSmartMethods()
        {
            return GetSmartMethods(GetType());
        }

        public object GetSmartComponent<T>()
        {
            return components[typeof(T)];
        }

        public static List<string> GetSmartMethods(Type type)
        {
            return Utils.ReflectionUtils.GetMethodsNamesWithAttribute<Attributes.SmartMethod>(type);
        }

        public void AddMethod(string smartMethod, ByteCode compiledMethod)
        {
            // Empty bytecode is ignored, so an earlier binding under the same name stays in place.
            if(compiledMethod.Count == 0) return;
            scripts[smartMethod] = compiledMethod;
        }

        protected void Execute(string methodName)
        {
            // Once any method has run this frame, further calls are dropped, even for other names.
            // An unbound name returns without setting the flag.
            if(frameExecuted || !IsDefined(methodName))
            {
                return;
            }

            frameExecuted = true;
            lastExecutedMethod = methodName;

            // Each run gets a new ByteCode built from the stored script rather than the stored
            // instance.
            virtualMachine.Run(new ByteCode(scripts[methodName]));
        }

        private bool IsDefined(string methodName)
        {
            return scripts.ContainsKey(methodName) &&
                   scripts[methodName]       != null;
        }

        public void Log(out List<string> stackLog, out List<string> variableLog, out List<string> instructionLog, out List<string> scriptsLog)
        {
            scriptsLog = new List<string>();

            // The scripts log lists the count, then the last executed method ("None" before any
            // run), then each bound name.
            scriptsLog.Add(scripts.Count.ToString());
            scriptsLog.Add(lastExecutedMethod);
            foreach(string method in scripts.Keys)
            {
                scriptsLog.Add(method);
            }

            virtualMachine.Log(out stackLog, out variableLog, out instructionLog);
        }

        private void OnDestroy()
        {
            scripts.Clear();
            scripts = null;
            virtualMachine.Destroy();
        }

        public void FinishThread()
        {
            virtualMachine.FinishThread = true;
        }
    }
}
