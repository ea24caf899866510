/*
 * A base handler that installs itself as Unity's log handler and forwards to the handler it
 * replaced, switching to a grey tag layout for two-argument messages.
 */
using System;
using UnityEngine;

namespace TellaDor.Log
{
    public class MyLogHandler : ILogHandler
    {
        // https://docs.unity3d.com/ScriptReference/ILogHandler.html
        protected ILogHandler defaultLogHandler = Debug.unityLogger.logHandler;
        protected const string tagFormat = @" <color=#8F8F8FFF>[{0}]</color> {1}";

        public MyLogHandler()
        {
            // Field initializers run before this body, so defaultLogHandler already holds the
            // handler being replaced. Forwarding therefore cannot loop back into this object.
            Debug.unityLogger.logHandler = this;
        }

        public virtual void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
        {
            if (HasTag(args))
            {
                format = tagFormat;
            }

            defaultLogHandler.LogFormat(logType, context, format, args);
        }

        public void LogException(Exception exception, UnityEngine.Object context)
        {
            defaultLogHandler.LogException(exception, context);
        }


        protected bool HasTag(params object[] args)
        {
            // Any call with exactly two arguments counts as tag plus message, whatever its format
            // string was.
            return args.Length == 2;
        }
    }
}
