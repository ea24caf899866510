/*
 * Interop service that does no real work. Every request method just raises OnInteropResult with
 * one shared result carrying code 0 and "Message OK". The service reports itself ready at once.
 */
using TellaDor.Configuration;
using TellaDor.Services.Interop;

namespace TellaDor.Services
{
    public class DisabledInteropService : IInteropService
    {
        private IInterOpResult result = new InterOpResult(0, "Message OK", false);

        public event InteropOperationResult OnInteropResult;

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public IConnectionManager ConnectionManager
        {
            // No connection manager exists, so callers get null.
            get { return null; }
        }

        public void GlobalInitialization()
        {
            // Readiness is signalled synchronously inside this call, so listeners must subscribe
            // before GlobalInitialization runs.
            if (this.OnServiceReady != null)
                this.OnServiceReady(this);
        }

        public virtual string ServiceName
        {
            get { return this.GetType().ToString(); }
        }

        public bool IsServiceReady
        {
            get { return true; }
        }

        public void CheckSystem()
        {
            this.SendNotification();
        }

        public void InitialLogin()
        {
            SendNotification();
        }

        public void Login()
        {
            this.SendNotification();
        }

        public void Logout()
        {
            this.SendNotification();
        }

        public void BeginExercise()
        {
            this.SendNotification();
        }

        public void EndExercise(IExerciseResult exerciseResults)
        {
            this.SendNotification();
        }

        public void SendUserPhoto(IStudent student)
        {
            SendNotification();
        }

        private void SendNotification()
        {
            // The same result instance goes to every listener on every call. Without subscribers
            // nothing happens.
            if (this.OnInteropResult != null) this.OnInteropResult(result);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// Registration does nothing here, and neither does Dispose.
        /// </summary>
        public void Register(WS ws)
        {
        }

        public void ExerciseInfoRequest()
        {
            SendNotification();
        }
    }
}
