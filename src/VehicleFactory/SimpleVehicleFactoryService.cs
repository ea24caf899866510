/*
 * Builds the factories for the user vehicle, its motor vehicle and each of its trailers, using the
 * parser's vehicle choice and settings and the database's piece collections. It then starts
 * loading only the user vehicle factory. InitializeInScene runs the three Solve steps in order,
 * since the motor and trailer steps read UserVehicleStaticInfo, which the first step sets. The
 * service becomes ready when the user vehicle factory's load callback arrives, and
 * OnExerciseEndInScene clears that flag. FinalizeInScene disposes the user vehicle factory and
 * drops every factory reference.
 */
using System.Collections.Generic;

using Zenject;

using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;

namespace VehicleFactory
{
    public class SimpleVehicleFactoryService : AbstractService, IVehicleFactoryService
    {
        private IGameObjectCreationService gameObjectCreationService;
        private DiContainer container;
        private ISimulatorModes simMode;

        private IVehicleConfigurationParserService parser;
        private IVehicleDatabaseService vehicleDb;
        private VehiclePiecesCollection piecesCollection;

        public VehicleDatabase.UserVehicleHelper UserVehicleStaticInfo { get; private set; }
        public UserVehicleFactory UserVehicleFactory { get; private set; }
        public MotorVehicleFactory MotorVehicleFactory { get; private set; }
        public List<TrailerFactory> TrailerFactories { get; private set; }

        public override event ServiceReady OnServiceReady;

        public override event ServiceInitializationFailed OnServiceFailed;

        public SimpleVehicleFactoryService(ServiceHelper serviceHelper, IGameObjectCreationService gameObjectCreationService,
            DiContainer container, ISimulatorModes simMode,
            IVehicleConfigurationParserService parser, IVehicleDatabaseService vehicleDb) : base(serviceHelper)
        {
            this.gameObjectCreationService = gameObjectCreationService;
            this.container = container;
            this.simMode = simMode;
            this.parser = parser;
            this.vehicleDb = vehicleDb;
        }

        public void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
        {
            // When CheckInstance reports true, the failure event is raised with INSTANCE_TWICE and
            // the method returns before any factory is built.
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ExceptionLayer.SERVICE, ExceptionCode.INSTANCE_TWICE,
                        string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            // Read once here, because every Solve step looks up its piece collection in this
            // object.
            piecesCollection = vehicleDb.PiecesCollection;

            SolverUserVehicle();
            SolveMotorVehicle();
            SolveTrailers();

            // Only the user vehicle factory is set up, so OnServiceReady depends on its callback
            // alone. The motor and trailer factories are created but not loaded here.
            UserVehicleFactory.Setup(gameObjectCreationService, OnFactoryLoaded);
        }

        public void FinalizeInScene()
        {
            // Only the user vehicle factory is disposed; the others are just dereferenced. If
            // InitializeInScene has not run, the properties are null and these calls throw
            // NullReferenceException.
            UserVehicleFactory.Dispose();

            UserVehicleFactory = null;
            MotorVehicleFactory = null;
            TrailerFactories.Clear();
            TrailerFactories = null;
        }

        private void SolverUserVehicle()
        {
            UserVehicleStaticInfo = parser.UserVehicle;
            UserVehiclePieceCollection pieceCollection =
                piecesCollection.GetUserVehiclePieceCollection(UserVehicleStaticInfo.Id);
            UserVehicleFactory = new UserVehicleFactory(pieceCollection, container);
            // IsPIVehicle follows simMode.IsInstructorMode(), so the factory is flagged only in
            // instructor mode.
            UserVehicleFactory.IsPIVehicle = simMode.IsInstructorMode();
        }

        private void SolveMotorVehicle()
        {
            int id = parser.MotorVehicleParsedSettings.id;
            MotorVehiclePieceCollection motorVehiclePieceCollection = piecesCollection.GetMotorVehiclePieceCollection(id);
            VehicleDynamics.SerializedSettings serializedSettings = UserVehicleStaticInfo.MotorVehicle.SerializedSettings;
            this.MotorVehicleFactory = new MotorVehicleFactory(motorVehiclePieceCollection, parser.MotorVehicleParsedSettings, serializedSettings, container);
            MotorVehicleFactory.IsPIVehicle = simMode.IsInstructorMode();
        }

        private void SolveTrailers()
        {
            // Index i pairs parser.TrailersCreationSettings[i] with
            // UserVehicleStaticInfo.Trailers[i]. Both follow the order of the parser's
            // UserVehicle.Trailers, so the same index names the same trailer in each.
            TrailerFactories = new List<TrailerFactory>(parser.TrailerCount);

            for (int i = 0; i < parser.TrailerCount; ++i)
            {
                ParsedSettings creationSettings = parser.TrailersCreationSettings[i];
                int id = creationSettings.id;
                TrailerPieceCollection trailerPieceCollection = piecesCollection.GetTrailerPieceCollection(id);
                VehicleDynamics.SerializedSettings serializedSettings = UserVehicleStaticInfo.Trailers[i].SerializedSettings;
                TrailerFactory trailerFactory = new TrailerFactory(trailerPieceCollection, creationSettings, serializedSettings, container);
                TrailerFactories.Add(trailerFactory);
            }
        }

        private void OnFactoryLoaded()
        {
            NotifyServiceReady();
        }

        private void NotifyServiceReady()
        {
            // The flag is set before the event is raised, so handlers already see the service as
            // ready.
            IsServiceReady = true;
            if (OnServiceReady != null)
                OnServiceReady(this);
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
