/*
 * Maps each alias to its locution text for the script machine. Init creates the map and Destroy
 * drops it, so the other members need Init called first. Declare keeps the first text given for an
 * alias and ignores later ones. GetValue returns null for an unknown alias rather than throwing.
 */
using System.Collections.Generic;
using System.Linq;
using MojoSharp.Machine;

namespace MojoSharp.Context
{
    public class LocutionSet : IVirtualMachineComponent
    {
        private Dictionary<string, string> locutions;

        public void Init()
        {
            locutions = new Dictionary<string, string>();
        }

        public void Declare(string alias, string locution)
        {
            if(Contains(alias)) return;

            locutions.Add(alias, locution);
        }

        public int Count()
        {
            return locutions.Count;
        }

        public string GetValue(string id)
        {
            if(!Contains(id))
            {
                return null;
            }
            return locutions[id];
        }
        
        public List<string> GetAllLocutions()
        {
            return locutions.Values.ToList();
        }

        public bool Contains(string alias)
        {
            return locutions.ContainsKey(alias);
        }

        public void Destroy()
        {
            locutions?.Clear();
            locutions = null;
        }

        public List<string> Log()
        {
            List<string> log = new List<string>();

            // The first log line is the entry count, followed by one "alias: text" line for each
            // entry.
            log.Add(locutions.Count.ToString());
            foreach(string l in locutions.Keys)
            {
                log.Add($"{l}: {locutions[l]}");
            }

            return log;
        }
    }
}
