/*
 * Turns passenger stop-request events into bus flags instead of polling, so Write does nothing.
 * The constructor subscribes to four events of the passengers service, and Dispose unsubscribes
 * the same handlers; call Dispose to stop a discarded writer from writing. Common and handicapped
 * passengers each have their own stop-requested key. That key is set true on a request and false
 * on a release, a completed unboarding or a release of all requests.
 */
namespace TellaDor.Services.Bus {

    using TellaDor.Services.Passengers;

    public class PassengersWriter : IBusWriter
    {
        private IDataBusService bus;
        private IPassengersService passengersService;
        
        /// <summary>
        /// Returns null when there is no passengers service, because the constructor subscribes to
        /// that service's events.
        /// </summary>
        public static PassengersWriter Create(IDataBusService bus, IPassengersService pasService)
        {
            if (pasService != null)
                return new PassengersWriter(bus, pasService);

            return null;
        }

        private PassengersWriter(IDataBusService bus, IPassengersService pasService)
        {
            this.bus = bus;
            this.passengersService = pasService;

            passengersService.OnUnboardPassengersRequest += OnStopRequest;
            passengersService.OnReleaseUnboardPassengersRequest += OnReleaseStopRequest;
            // A completed unboarding clears the stop flag through the same handler as an explicit
            // release.
            passengersService.OnUnboardingCompleted += OnReleaseStopRequest;
            passengersService.OnReleaseAllPassengersRequests += OnReleaseAllPassengersRequests;
        }

        private void OnReleaseStopRequest(PassengerType passengerType)
        {
            // A passenger type other than Common or Handicapped matches neither check and writes
            // nothing.
            if (passengerType.Equals(PassengerType.Common))
            {
                WriteStatus(DataBusKey.StopRequestedByCommon, false);
            }
            if (passengerType.Equals(PassengerType.Handicapped))
            {
                WriteStatus(DataBusKey.StopRequestedByHandicapped, false);
            }
        }

        private void OnStopRequest(PassengerType passengerType)
        {
            if (passengerType.Equals(PassengerType.Common))
            {
                WriteStatus(DataBusKey.StopRequestedByCommon, true);
            }
            if (passengerType.Equals(PassengerType.Handicapped))
            {
                WriteStatus(DataBusKey.StopRequestedByHandicapped, true);
            }
        }

        private void OnReleaseAllPassengersRequests()
        {
            OnReleaseStopRequest(PassengerType.Common);
            OnReleaseStopRequest(PassengerType.Handicapped);
        }

        /// <summary>
        /// Every stop flag reaches the bus through this single method.
        /// </summary>
        private void WriteStatus(DataBusKey dataBusKey, bool status)
        {
            bus.Write(dataBusKey, status);
        }

        public void Write()
        {
            //It does nothing because it doesnt have any direct input. Just by callbacks.
        }

        public void Dispose() {
            passengersService.OnUnboardPassengersRequest -= OnStopRequest;
            passengersService.OnReleaseUnboardPassengersRequest -= OnReleaseStopRequest;
            passengersService.OnUnboardingCompleted -= OnReleaseStopRequest;
            passengersService.OnReleaseAllPassengersRequests -= OnReleaseAllPassengersRequests;
        }
    }
}
