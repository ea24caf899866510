/*
 * Script commands for logging and for the indications window. Log writes to the Unity console
 * straight from the calling thread, while ShowMessage and HideMessage forward to the GUI service
 * on the main thread.
 */
using MojoSharp.Context;
using TellaDor.Services;
using System;
using UnityEngine;
using Zenject;

namespace MojoSharp.Machine
{
    public class Logger : Class
    {
        [Inject]
        private IGUIService guiService;

        public Logger(VirtualMachine vm, Stack stack, Context.Context context, MainThreadHelper mainThread) : base(vm, stack, context, mainThread)
        {
        }

        [ClassMethod("HideMethod", "string message", "Log String to Console")]
        public void Log()
        {
            Debug.Log(Stack.PopString());
        }

        [ClassMethod("void", "string message", "Show message in the indications window")]
        public void ShowMessage()
        {
            // Popped before queuing, so the lambda carries the text rather than reading the stack
            // later.
            string message = Stack.PopString();
            MainThread.Execute(() =>
            {
                guiService.ShowMessage(message);
            });
        }

        [ClassMethod("void", "", "Hide current message in the indications window")]
        public void HideMessage()
        {
            MainThread.Execute(() =>
            {
                guiService.HideMessage();
            });
        }
    }
}
