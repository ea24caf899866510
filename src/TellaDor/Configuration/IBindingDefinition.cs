/*
 * A contract for a definition that registers its bindings on a Zenject DiContainer.
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Configuration
{
    public interface IBindingDefinition
    {
        void Bind(DiContainer container);
    }
}
