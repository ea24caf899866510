namespace TellaDor.Services.EnvironmentService
{
    /// <summary>
    /// The dust cloud event of the scene: while its object is active the dust cloud is on, and it
    /// tells its listeners when it is switched on and off.
    /// </summary>
    public class DustCloudEnvironment : EnvironmentEvent
    {
        public override event EnvironmentEventDelegate OnEnvEvent;

        void OnEnable()
        {
            OnEnvEvent?.Invoke(this, true);
        }

        void OnDisable()
        {
            OnEnvEvent?.Invoke(this, false);
        }
    }
}
