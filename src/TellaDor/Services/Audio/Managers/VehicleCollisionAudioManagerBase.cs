/*
 * Base for vehicle collision audio managers. It builds a three-entry material table, chooses Metal
 * or Wood as the default from the CHARGE_TYPE exercise parameter, and sets that switch on the
 * vehicle model through globalAudioService. It does not subscribe to collisions. SwitchToSet
 * always returns the default, and FinalizeManager stops collisionEvent and drops the table.
 * Derived classes get the injected services, the table and these helpers as protected members.
 */
using System.Collections.Generic;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleCollisionAudioManagerBase : BaseAudioManager
    {
        protected CollisionMaterial defaultCollisionMaterial = CollisionMaterial.Metal;

        [Inject] protected IVehicleService vehicleService;
        [Inject] protected IContextService context;

        protected Dictionary<CollisionMaterial, AudioGroupID> collisionsAudioMaterials;
        protected PlayingAudioId collisionEvent;

        protected override void InitManager()
        {
            // The table must be built before DefaultCollisionMaterial looks up the default below.
            InitMaterialsDict();
            SetDefaultCollisionMaterial();

            globalAudioService.SetSwitch(DefaultCollisionMaterial(), vehicleService.MainVehicle.Model3D);
        }


        /// <summary>
        /// colData is ignored; the result is always the default material's switch.
        /// </summary>
        protected AudioGroupID SwitchToSet(CollisionData colData)
        {
            return DefaultCollisionMaterial();
        }

        protected AudioGroupID DefaultCollisionMaterial()
        {
            return collisionsAudioMaterials[defaultCollisionMaterial];
        }

        /// <summary>
        /// Only Metal, Wood and Concrete are keys here. The default can only be Metal or Wood, so
        /// the default lookup always finds it.
        /// </summary>
        protected void InitMaterialsDict()
        {
            collisionsAudioMaterials = new Dictionary<CollisionMaterial, AudioGroupID>
            {
                { CollisionMaterial.Metal, AudioConstants.Switch.Collisions_Materials_Metal },
                { CollisionMaterial.Wood, AudioConstants.Switch.Collisions_Materials_Wood },
                { CollisionMaterial.Concrete, AudioConstants.Switch.Collisions_Materials_Concrete },
            };
        }

        void SetDefaultCollisionMaterial()
        {
            defaultCollisionMaterial = CollisionMaterial.Metal;

            string value = string.Empty;
            context.OriginalExerciseParameteres.TryGetValue("CHARGE_TYPE", out value);

            if (value == "INDIVISIBLE_SOLID")
            {
                defaultCollisionMaterial = CollisionMaterial.Wood;
            }
        }

        protected override void FinalizeManager()
        {
            StopEvent(ref collisionEvent, true);

            // Clear has no null guard here, so the table must already have been built by
            // InitManager.
            collisionsAudioMaterials.Clear();
            collisionsAudioMaterials = null;

        }
    }
}
