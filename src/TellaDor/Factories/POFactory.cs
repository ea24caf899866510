/*
 * Creates objects from a type name through a Zenject container and caches the resolved Type for
 * each name, so Type.GetType runs once per name. Dispose clears the cache and sets it to null, so
 * Instantiate must not be called after that.
 */
using System;
using System.Collections.Generic;
using Zenject;

namespace TellaDor.Factories
{
    public class POFactory : IPOFactory, IDisposable
    {
        private DiContainer Container { get; }
        private Dictionary<string, Type> cache;
        public POFactory(DiContainer container)
        {
            Container = container;
            cache = new Dictionary<string, Type>();
        }
        public T Instantiate<T>(string type)
        {
            Type cls = null;
            if (cache.ContainsKey(type))
            {
                cls = cache[type];
            }
            else
            {
                // A name that Type.GetType cannot resolve gives null, and that null is cached as
                // well.
                cls = Type.GetType(type);
                cache[type] = cls;
            }
            return (T)Container.Instantiate(cls);
        }

        public void Dispose()
        {
            cache.Clear();
            cache = null;
        }
    }
}
