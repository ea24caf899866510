/*
 * Stores script variables by name as strings. Declare adds an empty value only when the name is
 * absent, so redeclaring keeps the current value. Set creates or overwrites and stores
 * value.ToString(), so a null value throws. Get throws KeyNotFoundException for an undeclared
 * name. Init clears any earlier map first.
 */
using System.Collections.Generic;

namespace MojoSharp.Machine
{
    public class VariableSet : IVirtualMachineComponent
    {
        private Dictionary<string, string> variables;

        public void Init()
        {
            Destroy();
            variables = new Dictionary<string, string>();
        }

        public void Declare(string variable)
        {
            if(!Contains(variable))
            {
                Set(variable, string.Empty);
            }
        }

        public bool Contains(string variable)
        {
            return variables.ContainsKey(variable);
        }

        public string Get(string variable)
        {
            return variables[variable];
        }

        public void Set(string variable, object value)
        {
            variables[variable] = value.ToString();
        }

        public List<string> Log()
        {
            List<string> log = new List<string>();

            log.Add(variables.Count.ToString());
            foreach(string v in variables.Keys)
            {
                log.Add($"{v}: {variables[v]}");
            }

            return log;
        }

        public void Destroy()
        {
            variables?.Clear();
            variables = null;
        }
    }
}
