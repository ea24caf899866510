/*
 * Builds the user vehicle, motor vehicle and trailer factories in the same way as the simple
 * factory service, but sets up every one of them and reports ready only once all have loaded. Each
 * factory's Setup gets OnFactoryLoaded as its callback. Every callback rechecks the readiness of
 * all factories and raises OnServiceReady once each one is ready, so the notification comes from a
 * callback that finds everything loaded. FinalizeInScene disposes all factories and drops them,
 * and OnExerciseEndInScene clears the ready flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Zenject;

using TellaDor;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.SimulatorModes;


namespace VehicleFactory
{
    public class VehicleFactoryService : AbstractService, IVehicleFactoryService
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

        public VehicleFactoryService(ServiceHelper serviceHelper, IGameObjectCreationService gameObjectCreationService,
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
            if (CheckInstance())
            {
                if (OnServiceFailed != null)
                    OnServiceFailed(this, ExceptionLayer.SERVICE, ExceptionCode.INSTANCE_TWICE,
                        string.Format(SERVICE_INITIALIZED_TWICE_ERRMSG, ServiceName));
                return;
            }

            // Must be set before the Solve steps, which look up every piece collection here.
            // SolveMotorVehicle and SolveTrailers also read UserVehicleStaticInfo, so
            // SolverUserVehicle runs first.
            piecesCollection = vehicleDb.PiecesCollection;

            SolverUserVehicle();
            SolveMotorVehicle();
            SolveTrailers();

            // Setup starts only after all factories exist, because a load callback fired during
            // any Setup calls CheckIfServiceIsReady. That method reads MotorVehicleFactory and
            // TrailerFactories and would throw on null. A callback that arrives while others are
            // still loading just finds the check false.
            UserVehicleFactory.Setup(gameObjectCreationService, OnFactoryLoaded);
            MotorVehicleFactory.Setup(gameObjectCreationService, OnFactoryLoaded);
            TrailerFactories.ForEach(factory => factory.Setup(gameObjectCreationService, OnFactoryLoaded));
        }

        public void FinalizeInScene()
        {
            // Assumes InitializeInScene built the factories; if the properties are null, these
            // calls throw NullReferenceException.
            UserVehicleFactory.Dispose();
            MotorVehicleFactory.Dispose();
            TrailerFactories.ForEach(factory => factory.Dispose());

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
            TrailerFactories = new List<TrailerFactory>(parser.TrailerCount);

            // Index i pairs parser.TrailersCreationSettings[i] with
            // UserVehicleStaticInfo.Trailers[i]. The parser builds both from UserVehicle.Trailers
            // in the same order.
            for(int i = 0; i < parser.TrailerCount; ++i)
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
            // Called once for each factory that finishes loading; a call notifies only when it
            // finds all factories ready.
            if (CheckIfServiceIsReady())
            {
                NotifyServiceReady();
            }
        }

        private bool CheckIfServiceIsReady()
        {
            return UserVehicleFactory.IsReady() && MotorVehicleFactory.IsReady() && AllTrailerFactoriesReady();
        }

        private bool AllTrailerFactoriesReady()
        {
            // Requires one factory per parser trailer. With zero trailers both counts are 0 and
            // TrueForAll on the empty list yields true, so readiness then depends only on the user
            // and motor factories.
            if (parser.TrailerCount == TrailerFactories.Count)
                return TrailerFactories.TrueForAll(factory => factory.IsReady());
            return false;
        }

        private void NotifyServiceReady()
        {
            // The flag is set before the event so handlers see the service as ready.
            IsServiceReady = true;
            if (ObjectUtil.IsNotNull(OnServiceReady))
                OnServiceReady(this);
        }

        public void OnExerciseEndInScene()
        {
            IsServiceReady = false;
        }
    }
}
