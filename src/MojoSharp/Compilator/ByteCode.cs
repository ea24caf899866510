/*
 * Holds a compiled instruction list as a private copy, exposing its size, indexed reads and the
 * live list for logging; Destroy empties and drops it.
 */
using System.Collections.Generic;

namespace MojoSharp.Compilator
{
    public class ByteCode
    {
        private List<object> byteCode;

        public ByteCode(List<object> byteCode)
        {
            this.byteCode = new List<object>(byteCode);
        }

        public ByteCode(ByteCode byteCode) : this(byteCode.byteCode) { }

        public int Count { get { return byteCode.Count; } }

        public object GetElement(int index)
        {
            return byteCode[index];
        }

        public List<object> Log()
        {
            return byteCode;
        }

        public void Destroy()
        {
            byteCode?.Clear();
            // After this, Count and GetElement throw and Log returns null.
            byteCode = null;
        }
    }
}
