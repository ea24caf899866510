/*
 * Returns an instance of T for a type that is given as a string.
 */
using UnityEngine;

namespace TellaDor.Factories {
    public interface IPOFactory {
        T Instantiate<T>(string type);
    }
}
