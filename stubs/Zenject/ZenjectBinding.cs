// Stand-in for Zenject's ZenjectBinding: a component that binds the components it lists, in its context's container, to their interfaces (and types).
using System;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    public class ZenjectBinding : MonoBehaviour
    {
        public enum BindTypes { Self, AllInterfaces }

        [SerializeField] Component[] _components = new Component[0];
        [SerializeField] BindTypes _bindType = BindTypes.Self;

        public Component[] Components { get { return _components; } set { _components = value; } }
        public BindTypes BindType { get { return _bindType; } set { _bindType = value; } }

        // Called by the context that collected this component, before its installers run.
        internal void Install(DiContainer container)
        {
            foreach (var component in _components.Where(c => c != null))
            {
                Type type = component.GetType();
                Type[] contracts = _bindType == BindTypes.Self ? new[] { type }
                    : _bindType == BindTypes.AllInterfaces ? type.GetInterfaces() : type.GetInterfaces().Concat(new[] { type }).ToArray();
                container.Bind(contracts).FromInstance(component);
            }
        }
    }
}
