/*
 * Obsolete factory that instantiates the UserInstructorLoginFSM prefab from Resources and injects
 * it through Zenject. The parameterless overload reads Product_Key and Configuration_Language from
 * configuration, but the two-argument overload ignores both values and always loads the same
 * prefab.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using UnityEngine;
using Zenject;

namespace TellaDor.Login
{
    [System.Obsolete]
    public class LoginFsmFactory : IExtendedLoggergerinFsmFactory
    {
        [SerializeField]
        private Dictionary<string, string> loginPrefabsRegistry;
        protected IConfiguration configuration;
        protected DiContainer Container;
        public LoginFsmFactory(IConfiguration configuration, DiContainer container)
        {
            this.configuration = configuration;
            Container = container;
        }
        public GameObject CreateLoginFSM(string product, string country)
        {
            // Resources.Load returns null when the prefab is missing, and Object.Instantiate then
            // throws.
            GameObject instance = Object.Instantiate(Resources.Load("UserInstructorLoginFSM") as GameObject);
            Container.InjectGameObject(instance);
            return instance;
        }
        public GameObject CreateLoginFSM()
        {
            string product = configuration.GetValue("Product_Key");
            string country = configuration.GetValue("Configuration_Language");
            return CreateLoginFSM(product, country);
        }
    }
}
