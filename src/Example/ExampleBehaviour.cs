/*
 * Defines a greeting interface with two implementations that write different messages to the Unity
 * console, plus a MonoBehaviour holding a type reference limited to implementers of that
 * interface. On Start it creates an instance of the chosen type and calls its greeting method.
 */
using UnityEngine;
using TypeReferences;

namespace Example
{
    //----------
    // A simple example
    //----------

    public interface IGreetingLogger
    {
        void LogGreeting();
    }

    public class DefaultGreetingLogger : IGreetingLogger
    {
        public void LogGreeting()
        {
            Debug.Log("Hello, World!");
        }
    }

    public class AnotherGreetingLogger : IGreetingLogger
    {
        public void LogGreeting()
        {
            Debug.Log("Greetings!");
        }
    }
}

namespace Example
{
    //----------
    // A concrete use in code example
    //----------

    public class ExampleBehaviour : MonoBehaviour
    {
        [ClassImplements(typeof(IGreetingLogger))]
        public ClassTypeReference greetingLoggerType = typeof(DefaultGreetingLogger);

        void Start()
        {
            // With no type selected, Start warns and returns before any instance is created.
            if (greetingLoggerType.Type == null)
            {
                Debug.LogWarning("No greeting logger was specified.");
                return;
            }

            // The as cast yields null for an object that is not an IGreetingLogger; the field's
            // attribute limits inspector choices to implementers.
            IGreetingLogger greetingLogger = System.Activator.CreateInstance(greetingLoggerType) as IGreetingLogger;
            greetingLogger.LogGreeting();
        }
    }
}
