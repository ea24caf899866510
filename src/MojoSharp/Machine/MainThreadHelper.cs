/*
 * Lets other threads hand work to Unity's main thread. Callers enqueue actions, or functions
 * tagged with a key, under syncRoot. Each Update first drains all queued actions, then runs all
 * queued functions and stores each result under its key. It then reruns the permanent functions;
 * Awake fills that list with one entry, which stores Time.deltaTime under DeltaTime. A caller sees
 * a keyed result only after an Update has run following its Execute call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MojoSharp.Machine
{
    public class MainThreadHelper : MonoBehaviour
    {
        public const string DeltaTime = "DeltaTime";
        private Queue<Action> toMainThreadActions;
        private Queue<FuncWithKey> toMainThreadFuncs;
        private List<FuncWithKey> permanentFuncs;
        /// <summary>
        /// Each key keeps only its latest result, because later runs overwrite earlier ones.
        /// </summary>
        private Dictionary<string, object> funcsReturnedValue;
        private readonly object syncRoot = new object();

        public void Awake()
        {
            toMainThreadActions = new Queue<Action>();
            toMainThreadFuncs = new Queue<FuncWithKey>();
            funcsReturnedValue = new Dictionary<string, object>();
            permanentFuncs = new List<FuncWithKey>
            {
                new FuncWithKey(() => Time.deltaTime, DeltaTime)
            };
        }

        /// <summary>
        /// The queues are plain Queue instances guarded by syncRoot, so every caller shares them
        /// under that lock.
        /// </summary>
        public void Execute(Action methodToExecute)
        {
            lock(syncRoot) { toMainThreadActions.Enqueue(methodToExecute); }
        }

        public void Execute(Func<object> methodToExecute, string key)
        {
            lock(syncRoot) { toMainThreadFuncs.Enqueue(new FuncWithKey(methodToExecute, key)); }
        }

        public object GetValue(string key)
        {
            // Throws KeyNotFoundException if no Update has yet stored a value for the key.
            lock(syncRoot) { return funcsReturnedValue[key]; }
        }

        public void OnDestroy()
        {
            funcsReturnedValue?.Clear();
            funcsReturnedValue = null;
            toMainThreadFuncs?.Clear();
            toMainThreadFuncs = null;
            toMainThreadActions?.Clear();
            toMainThreadActions = null;
        }

        private void Update()
        {
            while(true)
            {
                Action action;
                lock(syncRoot)
                {
                    // The lock covers only the check and dequeue. The action runs outside it, so
                    // other threads can still enqueue meanwhile. Work queued by an action is
                    // picked up later in this same loop.
                    if(toMainThreadActions.Count == 0) break;
                    action = toMainThreadActions.Dequeue();
                }
                action.Invoke();
            }

            while(true)
            {
                FuncWithKey funcWithKey;
                lock(syncRoot)
                {
                    if(toMainThreadFuncs.Count == 0) break;
                    funcWithKey = toMainThreadFuncs.Dequeue();
                }
                // The function runs outside the lock for the same reason. Only the write of its
                // result is guarded.
                object result = funcWithKey.method.Invoke();
                lock(syncRoot) { funcsReturnedValue[funcWithKey.key] = result; }
            }

            // Permanent functions run every frame, so their keys are refreshed each Update.
            foreach(FuncWithKey funcWithKey in permanentFuncs)
            {
                object result = funcWithKey.method.Invoke();
                lock(syncRoot) { funcsReturnedValue[funcWithKey.key] = result; }
            }
        }

        public List<string> Log()
        {
            List<string> log = new List<string>();
            log.Add($"Count: {funcsReturnedValue.Count}");

            foreach(string key in funcsReturnedValue.Keys)
            {
                log.Add($"{key}: {funcsReturnedValue[key]}");
            }

            return log;
        }

        /// <summary>
        /// A function together with the key its result is stored under.
        /// </summary>
        private struct FuncWithKey
        {
            public Func<object> method { get; private set; }
            public string key;

            public FuncWithKey(Func<object> method, string key)
            {
                this.method = method;
                this.key = key;
            }
        }
    }
}
