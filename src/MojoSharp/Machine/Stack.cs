/*
 * Value stack for the script machine that stores everything as strings. Push converts objects with
 * ToString, and the typed pops parse the strings back. Pop on an empty stack returns null, so
 * PopString yields null and the parsing pops then throw. Init discards any earlier stack before
 * creating a new one.
 */
using System.Collections.Generic;

namespace MojoSharp.Machine
{
    public class Stack : IVirtualMachineComponent
    {
        private System.Collections.Generic.Stack<string> stack;

        public void Init()
        {
            Destroy();
            stack = new System.Collections.Generic.Stack<string>();
        }

        public int Count()
        {
            return stack.Count;
        }

        public void Push(string o)
        {
            stack.Push(o);
        }

        public void Push(object o)
        {
            Push(o.ToString());
        }

        public object Pop()
        {
            if(stack.Count > 0)
            {
                return stack.Pop();
            }

            return null;
        }

        public string PopString()
        {
            return (string)Pop();
        }

        public float PopNumber()
        {
            // Push uses ToString and this uses float.Parse, both with the current culture, so a
            // pushed float parses back in that same culture.
            return float.Parse(PopString());
        }

        public bool PopBoolean()
        {
            return bool.Parse(PopString());
        }

        public void Clear()
        {
            stack.Clear();
        }

        public void Destroy()
        {
            stack?.Clear();
            stack = null;
        }

        public List<string> Log()
        {
            List<string> log = new List<string>();

            log.Add($"{Count()}");
            // Entries are listed top to bottom, after the count line.
            foreach(string s in stack)
            {
                log.Add(s);
            }

            return log;
        }
    }
}
