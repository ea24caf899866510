/*
 * Turns this component on or off when the environment service reports that the serialized modifier
 * type was enabled or disabled. Start subscribes at once if the service is ready; otherwise it
 * waits for OnServiceReady. OnDestroy removes all three handlers.
 */
using Zenject;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    public class ObjectsByEnv : MonoBehaviour
    {
        [Inject]
        private IEnvironmentService _envService;

        [SerializeField]
        private EnvironmentParams.TModifiers _modifier;

        private void Start()
        {
            if (_envService.IsServiceReady)
            {
                SubscribeToChanges();
            }
            else
            {
                _envService.OnServiceReady += OnServiceReady;
            }
        }

        private void OnServiceReady(IService service)
        {
            SubscribeToChanges();
        }

        private void SubscribeToChanges()
        {
            _envService.OnModifierEnabled += OnModifierEnabled;
            _envService.OnModifierDisabled += OnModifierDisabled;
        }

        private void OnModifierEnabled(IModifierEnvironment environmentModifier)
        {
            // Setting enabled affects only this component's Unity callbacks such as Update, not
            // the GameObject.
            if (environmentModifier.ModifierType.Equals(_modifier))
                enabled = true;
        }
        private void OnModifierDisabled(IModifierEnvironment environmentModifier)
        {
            if (environmentModifier.ModifierType.Equals(_modifier))
                enabled = false;
        }

        private void OnDestroy()
        {
            _envService.OnServiceReady -= OnServiceReady;
            _envService.OnModifierEnabled -= OnModifierEnabled;
            _envService.OnModifierDisabled -= OnModifierDisabled;
        }
    }
}
