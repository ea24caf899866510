/*
 * PlayMaker action that looks up configurationKey in the injected configuration, writes whatever
 * value comes back into storeConfigurationValueIn and finishes at once. The value is stored
 * whether or not the lookup succeeds.
 */
namespace TellaDor.PlayMaker.Actions
{
    using HutongGames.PlayMaker;
    using UnityEngine;

    [ActionCategory("SMK Configuration")]
    public class GetConfigurationValueAction : BaseConfigurationAction
    {
        public string configurationKey;

        public FsmString storeConfigurationValueIn;

        public override void OnEnter()
        {
            this.Configuration.TryGetValue(configurationKey, out string configValue);
            storeConfigurationValueIn.Value = configValue;
            Finish();
        }

    }
}
