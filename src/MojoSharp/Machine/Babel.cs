/*
 * Reads and writes named signals through the injected output service, so scripts can set a value
 * by signal name or read one back. Unlike most script classes here, both calls run directly on the
 * script thread rather than through MainThread.
 */
using TellaDor.Services;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class Babel : Class
    {
        [Inject]
        private IOutputService outputService;

        public Babel(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) :
            base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("void", "string babelSignal, float value",
            "Set specified babel signal with the given value. " +
            "Possible values: SET_QUIZMODE, SET_QUIZTIME")]
        public void SetValue()
        {
            var value = Stack.PopNumber();
            var babelSignal = Stack.PopString();
            outputService.WriteValue(@babelSignal, value);
        }

        [ClassMethod("float", "string babelSignal",
            "Get specified babel signal's float value. Possible values: QUIZ_ANSWER_A, QUIZ_ANSWER_B, QUIZ_ANSWER_C, QUIZ_ANSWER_D")]
        public void GetValue()
        {
            var babelSignal = Stack.PopString();
            // The value read is pushed onto the stack so the script receives it as the call's
            // float return.
            Stack.Push(outputService.ReadValue(@babelSignal));
        }
    }
}
