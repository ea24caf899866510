/*
 * Wraps one non-null cached value together with the depth it was stored at and a count of Retrieve
 * calls. Enumerate reads the value without counting.
 */
using System;

namespace ResourceSystem
{
    public class CacheObject<T>
    {
        public int RetrieveCount { get; private set; }
        private readonly T obj;
        public int Depth { get; }
        
        public CacheObject(T obj, int depth = 0)
        {
            // A null value or a negative depth is rejected at construction, so every instance
            // holds a value.
            if (obj == null) throw new ArgumentNullException();
            if(depth < 0) throw new ArgumentException();
            
            this.obj = obj;
            Depth = depth;
        }

        public T Retrieve()
        {
            RetrieveCount++;
            return obj;
        }

        public T Enumerate()
        {
            return obj;
        }
        
    }
}
