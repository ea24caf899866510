/*
 * Builds one Instruction instance per InstructionId and hands them out by id. The parameterless
 * Init does nothing, so Get only works after the five-argument Init. That Init finds every
 * Instruction subtype by reflection, reads its static Id property, and constructs it with the
 * machine, stack, variables, context and main-thread helper. Inject then passes the DI container
 * to each instruction.
 */
using System;
using System.Collections.Generic;
using MojoSharp.Common;
using MojoSharp.Context;
using MojoSharp.Machine.Instruction;
using MojoSharp.Utils;
using Zenject;

namespace MojoSharp.Machine
{
    public class InstructionSet : IVirtualMachineComponent
    {
        private Dictionary<InstructionId, Instruction.Instruction> instructions;

        public void Init()
        {
        }

        public void Init(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
        {
            instructions = new Dictionary<InstructionId, Instruction.Instruction>();

            foreach(Type instructionType in ReflectionUtils.GetSubTypesOfType(typeof(Instruction.Instruction)))
            {
                // Each subtype needs a static Id and a constructor taking these five arguments in
                // this order. Two types with the same Id make Add throw.
                instructions.Add((InstructionId)instructionType.GetProperty("Id")?.GetValue(null), Activator.CreateInstance(instructionType, vm, stack, variables, context, mainThread) as Instruction.Instruction);
            }
        }

        public void Destroy()
        {
            instructions?.Clear();
            instructions = null;
        }

        public Instruction.Instruction Get(InstructionId id)
        {
            // An id with no registered instruction throws KeyNotFoundException.
            return instructions[id];
        }

        public List<string> Log()
        {
            List<string> log = new List<string>();
            foreach(InstructionId instructionId in instructions.Keys)
            {
                log.Add($"{instructionId}: {instructions[instructionId]}");
            }

            return log;
        }

        public void Inject(DiContainer container)
        {
            foreach(Instruction.Instruction instruction in instructions.Values)
            {
                instruction.Inject(container);
            }
        }
    }
}
