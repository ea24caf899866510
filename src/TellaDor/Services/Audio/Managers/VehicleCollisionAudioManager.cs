/*
 * Plays collision sounds at the point where the main vehicle hits something, choosing a material
 * switch from tags on the collider it hit. InitManager builds the material-to-switch table,
 * chooses the default material from the CHARGE_TYPE exercise parameter, sets that switch on the
 * vehicle model, subscribes to the vehicle's collision event, creates a pivot GameObject and
 * builds a mask of ground layers. On each collision, OnCollisionDetected drops hits with no
 * collider or on ground layers. It then moves the pivot to the contact point, sets the material
 * switch on it and plays a hard, low or mid event. FinalizeManager unsubscribes, stops the last
 * event and drops the table.
 */
using System.Collections.Generic;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Audio.Managers
{
    public class VehicleCollisionAudioManager : BaseAudioManager
    {
        /// <summary>
        /// Metal unless SetDefaultCollisionMaterial finds CHARGE_TYPE set to INDIVISIBLE_SOLID, in
        /// which case it is Wood.
        /// </summary>
        CollisionMaterial defaultCollisionMaterial = CollisionMaterial.Metal;
        /// <summary>
        /// Filled in InitManager with the bits of three ground layers; IsValidCollision rejects
        /// colliders on any of them.
        /// </summary>
        LayerMask layerMask = 0;
        
        [Inject] IVehicleService vehicleService;
        [Inject] IContextService context;
        /// <summary>
        /// Every material used as a key in this class must be in the table, or the lookup throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<CollisionMaterial, AudioGroupID> collisionsAudioMaterials;

        /// <summary>
        /// Holds only the latest event; a new collision overwrites the handle without stopping the
        /// previous sound.
        /// </summary>
        PlayingAudioId collisionEvent;
        GameObject collisionSoundPivot;

        protected override void InitManager()
        {
            // The table must exist before the default material is looked up on the next lines.
            InitMaterialsDict();
            SetDefaultCollisionMaterial();

            SetSwitch(DefaultCollisionMaterial(), vehicleService.MainVehicle.Model3D);

            vehicleService.MainVehicle.Dynamics.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;

            collisionSoundPivot = new GameObject("Collision Sound Pivot");
            // NameToLayer returns -1 for an undefined name. C# masks an int shift count to five
            // bits, so 1 << -1 sets bit 31.
            layerMask = 1 << LayerMask.NameToLayer("P_Ground");
            layerMask |= 1 << LayerMask.NameToLayer("P_SandTerrain");
            layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
        }

        void OnCollisionDetected(CollisionData colData)
        {
            if (!ObjectUtil.IsNotNull(colData.LastContactedCollider))
            {
                return;
            }

            // Hits on ground layers play no sound.
            if (!IsValidCollision(colData)) return;


            collisionSoundPivot.transform.position = colData.ContactPoint;

            // The switch is set on the pivot before the event plays, so the event uses the
            // material of this hit.
            SetSwitch(SwitchToSet(colData), collisionSoundPivot);

            // Hard hits play Collision_Hard at any speed. Other hits split at 20 km/h: 19.9 plays
            // Collision_Low and 20 plays Collision_Mid.
            if (colData.Type == CollisionData.CollisionType.Hard)
            {
                collisionEvent = PlayEvent(AudioConstants.Event.Collision_Hard, collisionSoundPivot);
            }
            else
            {
                if (colData.SpeedInKmPerHour < 20)
                {
                    collisionEvent = PlayEvent(AudioConstants.Event.Collision_Low, collisionSoundPivot);
                }
                else
                {
                    collisionEvent = PlayEvent(AudioConstants.Event.Collision_Mid, collisionSoundPivot);
                }
            }

        }

        bool IsValidCollision(CollisionData colData)
        {
            // This tests a single layer bit. For a collider on P_Sand Terrain, the bit is in the
            // mask, both sides are equal and the method returns false; for any other layer it
            // returns true.
            return (layerMask.value & (1 << colData.LastContactedCollider.gameObject.layer)) != (1 << colData.LastContactedCollider.gameObject.layer);
        }

        AudioGroupID SwitchToSet(CollisionData colData)
        {
            // Tags are checked in the order Wood, Metal, Concrete, Meat, Plastic, and the first
            // match wins; a collider tagged both Metal and Wood gets Wood. No MultiTag, or none of
            // these tags, keeps the default, and the None entry is never chosen here.
            AudioGroupID switchToSet = DefaultCollisionMaterial();
            MultiTag multiTag = colData.LastContactedCollider.GetComponent<MultiTag>();

            if (ObjectUtil.IsNotNull(multiTag))
            {
                if (multiTag.ContainsTag(Tags.Wood_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Wood];
                }
                else if (multiTag.ContainsTag(Tags.Metal_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Metal];
                }
                else if (multiTag.ContainsTag(Tags.Concrete_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Concrete];
                }
                else if (multiTag.ContainsTag(Tags.Meat_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Meat];
                }
                else if (multiTag.ContainsTag(Tags.Plastic_Collider))
                {
                    switchToSet = collisionsAudioMaterials[CollisionMaterial.Plastic];
                }
            }

            return switchToSet;
        }

        protected override void FinalizeManager()
        {
            vehicleService.MainVehicle.Dynamics.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;

            StopEvent(ref collisionEvent, true);

            collisionsAudioMaterials?.Clear();
            collisionsAudioMaterials = null;
        }

        void SetDefaultCollisionMaterial()
        {
            defaultCollisionMaterial = CollisionMaterial.Metal;

            string value = string.Empty;
            context.OriginalExerciseParameteres.TryGetValue("CHARGE_TYPE", out value);

            // Only an exact, case-sensitive INDIVISIBLE_SOLID selects Wood; any other value keeps
            // Metal.
            if (value == "INDIVISIBLE_SOLID")
            {
                defaultCollisionMaterial = CollisionMaterial.Wood;
            }
        }

        AudioGroupID DefaultCollisionMaterial()
        {
            return collisionsAudioMaterials[defaultCollisionMaterial];
        }

        /// <summary>
        /// Holds a switch for every material SwitchToSet can pick, plus None.
        /// </summary>
        void InitMaterialsDict()
        {
            collisionsAudioMaterials = new Dictionary<CollisionMaterial, AudioGroupID>
            {
                { CollisionMaterial.Metal, AudioConstants.Switch.Collisions_Materials_Metal },
                { CollisionMaterial.Wood, AudioConstants.Switch.Collisions_Materials_Wood },
                { CollisionMaterial.Concrete, AudioConstants.Switch.Collisions_Materials_Concrete },
                { CollisionMaterial.Meat, AudioConstants.Switch.Collisions_Materials_Meat },
                { CollisionMaterial.Plastic, AudioConstants.Switch.Collisions_Materials_Plastic },
                { CollisionMaterial.None, AudioConstants.Switch.Collisions_Materials_No_Material }
            };
        }
    }
}
