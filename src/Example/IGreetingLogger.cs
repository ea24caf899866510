/*
 * Single-method contract for anything that writes a greeting to a log.
 */
namespace Example
{
    public interface IGreetingLogger
    {
        void LogGreeting();
    }
}
