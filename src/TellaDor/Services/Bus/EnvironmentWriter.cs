/*
 * Publishes the environment configuration's current daytime hour and current degrees to the bus on
 * each Write.
 */
using TellaDor.Services.EnvironmentService;


namespace TellaDor.Services.Bus
{
    public class EnvironmentWriter : IBusWriter
    {
        private IDataBusService _busService;
        private IEnvironmentService _environmentService;

        public EnvironmentWriter(IDataBusService busService, IEnvironmentService environmentService)
        {
            _busService = busService;
            _environmentService = environmentService;
        }

        /// <summary>
        /// Unlike the component-based factories, this one never returns null, so the writer exists
        /// whatever vehicle is loaded.
        /// </summary>
        public static EnvironmentWriter Create(IDataBusService busService, IEnvironmentService environmentService)
        {
            return new EnvironmentWriter(busService, environmentService);
        }

        public void Write()
        {
            // Both values are read through EnvironmentConfig at every call, so changes show up on
            // the next Write.
            _busService.Write(DataBusKey.CurrentDaytimeHour, _environmentService.EnvironmentConfig.CurrentDaytimeHour);
            _busService.Write(DataBusKey.CurrentDegrees, _environmentService.EnvironmentConfig.CurrentDegrees);
        }

        public void Dispose()
        {
        }
    }
}
