/*
 * Writes the exercise time manager's current time to the TimeSession key each time Write is
 * called.
 */
namespace TellaDor.Services.Bus {

    public class TimeWriter : IBusWriter
    {
        private IDataBusService _busService;
        private ExerciseTimeManager _timeManager;

        public TimeWriter(IDataBusService busService,
                          ExerciseTimeManager timeManager)
        {
            _busService = busService;
            _timeManager = timeManager;
        }
        /// <summary>
        /// Always builds a new writer and checks neither argument, unlike the Create methods that
        /// can return null.
        /// </summary>
        public static TimeWriter Create(IDataBusService busService,
                          ExerciseTimeManager timeManager)
        {
            return new TimeWriter(busService, timeManager);
        }

        public void Write()
        {
            _busService.Write(DataBusKey.TimeSession, _timeManager.GetCurrentTime());
        }

        public void Dispose()
        {
            return;
        }
    }

}
