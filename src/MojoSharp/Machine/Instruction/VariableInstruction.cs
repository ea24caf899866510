using MojoSharp.Common;

namespace MojoSharp.Machine.Instruction
{
    /// <summary>
    /// Followed by the operation and the variable's name. A script's own variables are looked up
    /// first, then the globals of the exercise context.
    /// </summary>
    public class VariableInstruction : Instruction
    {
        public static InstructionId Id => InstructionId.Variable;

        public VariableInstruction(VirtualMachine vm, Stack stack, VariableSet variables, Context.Context context, MainThreadHelper mainThread)
            : base(vm, stack, variables, context, mainThread)
        {
        }

        public override void Execute()
        {
            VariableOperationId operation = (VariableOperationId)VM.NextItem();
            // The code holds the operation first, then the name.
            string name = (string)VM.NextItem();

            switch (operation)
            {
                // A global is declared in the context's set, not the script's own.
                case VariableOperationId.GlobalDeclaration:
                    Context.Variables.Declare(name);
                    break;
                case VariableOperationId.Declaration:
                    Variables.Declare(name);
                    break;
                case VariableOperationId.Set:
                    // The value was pushed by the code compiled before this Set.
                    Scope(name).Set(name, Stack.Pop());
                    break;
                case VariableOperationId.Get:
                    Stack.Push(Scope(name).Get(name));
                    break;
            }
        }

        /// <summary>
        /// A script variable hides a context variable of the same name. A name found in neither
        /// falls to the context's set.
        /// </summary>
        private VariableSet Scope(string name)
        {
            return Variables.Contains(name) ? Variables : Context.Variables;
        }
    }
}
