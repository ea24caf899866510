/*
 * Zenject factory that builds an Infractions component from the prefab injected under the id
 * "infractions".
 */
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    public class InfractionFactory : IFactory<Infractions>
    {
        private readonly DiContainer _container;
        private readonly Infractions _infractionsPrefab;

        public InfractionFactory(DiContainer container, [Inject(Id = "infractions")] Infractions infractionsPrefab)
        {
            _container = container;
            _infractionsPrefab = infractionsPrefab;
        }

        /// <summary>
        /// This is an explicit interface implementation, so Create is reachable only through an
        /// IFactory&lt;Infractions&gt; reference.
        /// </summary>
        Infractions IFactory<Infractions>.Create()
        {
            // Each call instantiates the prefab in a fresh subcontainer and adds a child transform
            // named Events.
            GameObject infraction = _container.CreateSubContainer().InstantiatePrefab(_infractionsPrefab);

            //Create events scope
            TransformUtils.AddTransformTo(infraction.transform, "Events");

            return infraction.GetComponent<Infractions>();
        }
    }
}
