/*
 * Executes compiled ByteCode by moving an index through its elements and dispatching each
 * InstructionId to the InstructionSet, which shares this machine's Stack and VariableSet. Init
 * must run first: it finds the MojoManager in the scene, clears all state, and gives the
 * instruction set the machine, stack, variables, context and main-thread helper; Inject then lets
 * Zenject fill the instruction set's dependencies. Run(ByteCode) starts a background thread unless
 * one is still alive, and RunUnthreaded runs on the caller's thread; both reset first. The loop
 * ends at the last element or when exerciseFinished or FinishThread is set from outside.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MojoSharp.Common;
using MojoSharp.Compilator;
using MojoSharp.Context;
using static TellaDor.Exercises;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class VirtualMachine
    {
        readonly Stack stack = new Stack();
        readonly VariableSet variables = new VariableSet();
        readonly InstructionSet instructionSet = new InstructionSet();

        MojoManager mojoManager;
        int instructionIndex;
        ByteCode byteCode;
        Thread vmThread;

        /// <summary>
        /// Static, so it is shared by every machine; setting it stops each running loop at its next
        /// check, and Init clears it.
        /// </summary>
        public static bool exerciseFinished;
        
        Context.Context Context => mojoManager.Context;
        MainThreadHelper MainThread => mojoManager.mainThreadHelper;

        public bool FinishThread { private get; set; }

        public void Init()
        {
            exerciseFinished = false;

            mojoManager = UnityEngine.Object.FindObjectOfType<MojoManager>();
            // Starts at -1 because NextItem pre-increments, so the first read returns element 0.
            instructionIndex = -1;
            // Destroys the instruction set as well, before instructionSet.Init rebuilds it.
            Destroy();

            //Initialize stack and dictionary
            variables.Init();
            stack.Init();

            instructionSet.Init(this, stack, variables, Context, MainThread);
        }

        public void Reset(ByteCode byteCode)
        {
            ResetDestroy();
            this.byteCode = byteCode;
            instructionIndex = -1;

            FinishThread = false;
            
            //Initialize stack and dictionary
            variables.Init();
            stack.Init();
        }

        public object NextItem()
        {
            // Moves the index before reading it. Jump adds a relative offset to the same index: at
            // index 4, Jump(3) gives 7 and the next read returns element 8.
            return byteCode.GetElement(++instructionIndex);
        }

        public InstructionId NextInstruction()
        {
            return (InstructionId)NextItem();
        }

        public void Jump(int jump)
        {
            instructionIndex += jump;
        }

        public void RunUnthreaded(ByteCode byteCode)
        {
            Reset(byteCode);
            Run();
        }
        
        public void Run(ByteCode byteCode)
        {
            if (vmThread != null && vmThread.IsAlive)
            {
                // A call while the thread is still alive is ignored entirely; the running byte
                // code is neither reset nor replaced.
                return;
            }
            
            Reset(byteCode);
            vmThread = new Thread(Run);
            vmThread.Start();
        }

        void Run()
        {
            try
            {
            	// A do-while runs at least one instruction before any check. With Count 10, the
            	// loop continues while the index is at most 8 and stops once element 9 has been
            	// consumed. The stop flags are seen only between instructions.
            	do {
            	    instructionSet.Get(NextInstruction()).Execute();
            	} while (instructionIndex < byteCode.Count-1 && !exerciseFinished && !FinishThread);
            }
            catch (Exception ex)
            {
                Debug.LogError(
                    "Thread Error:" + ex.Source + " - " + ex.Message + " - " + ex.StackTrace);
                // Logs source, message and stack trace, then rethrows. In RunUnthreaded the caller
                // receives the exception.
                throw;
            }
        }

        public void Log(out List<string> stackLog, out List<string> variableLog, out List<string> instructionLog)
        {
            stackLog = stack.Log();
            variableLog = variables.Log();
            instructionLog = instructionSet.Log();
        }

        /// <summary>
        /// Unlike Destroy, it keeps the instruction set, so Reset can be called again without
        /// calling Init.
        /// </summary>
        void ResetDestroy() //Quita el ByteCode
        {
            stack?.Destroy();
            variables?.Destroy();
            byteCode?.Destroy();
            byteCode = null;
        }
        
        public void Destroy()   //Eliminamos el heap de variables, el bytecode y la pila (Objetos)
        {
            stack?.Destroy();
            instructionSet?.Destroy();
            variables?.Destroy();
            byteCode?.Destroy();
            byteCode = null;
        }

        public void Inject(DiContainer container)
        {
            instructionSet.Inject(container);
        }
    }
}
