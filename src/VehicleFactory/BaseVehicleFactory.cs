/*
 * Base factory for user-driven vehicles that wraps one piece collection and the settings used to
 * build from it. Loading goes through Setup, which forwards to the collection, and IsReady reports
 * the collection's IsLoaded. Pieces are obtained by name or by the typed methods of subclasses.
 * The IsPIVehicle flag is read by MotorVehicleFactory to choose a camera pivot.
 */
using System;
using Zenject;
using UnityEngine;

namespace VehicleFactory
{
    public abstract class BaseVehicleFactory
    {
        private BaseVehiclePieceCollection basePieceCollection;
        protected readonly ParsedSettings parsedSettings;
        protected readonly VehicleDynamics.SerializedSettings serializedSettings;

        protected DiContainer container;

        /// <summary>
        /// The factory id comes from the piece collection, not from the settings.
        /// </summary>
        public int Id => basePieceCollection.id;

        public ParsedSettings ParsedSettings => parsedSettings;
        public VehicleDynamics.SerializedSettings SerializedSettings => serializedSettings;

        #region Constructor

        public BaseVehicleFactory(BaseVehiclePieceCollection basePieceCollection, ParsedSettings parsedSettings, VehicleDynamics.SerializedSettings serializedSettings, DiContainer container)
        {
            this.basePieceCollection = basePieceCollection;
            this.container = container;
            this.parsedSettings = parsedSettings;
            this.serializedSettings = serializedSettings;
        }

        /// <summary>
        /// Uses default ParsedSettings and leaves serializedSettings null, since this constructor
        /// never assigns it.
        /// </summary>
        public BaseVehicleFactory(BaseVehiclePieceCollection basePieceCollection, DiContainer container)
        {
            this.basePieceCollection = basePieceCollection;
            this.container = container;
            this.parsedSettings = new ParsedSettings();
        }

        #endregion

        #region API

        public void Setup(TellaDor.Services.IGameObjectCreationService gameObjectCreationService, Action onFactoryLoaded)
        {
            // Loading and the onFactoryLoaded callback are handed to the piece collection.
            basePieceCollection.Setup(gameObjectCreationService, onFactoryLoaded);
        }

        public void Dispose()
        {
            basePieceCollection.Dispose();
        }

        #endregion        

        public bool IsReady()
        {
            return basePieceCollection.IsLoaded();
        }
        
        public bool IsPIVehicle { get; set; }

        /// <summary>
        /// The piece is found by name in the collection and converted with Get&lt;T&gt;.
        /// </summary>
        public T InstantiateByPieceName<T>(string pieceName)
        {
            return basePieceCollection.GetPieceByName(pieceName).Get<T>();
        }
    }
}
