/*
 * Breaks the interior windshield glass when the vehicle has a hard collision with anything outside
 * the two ground layers, and restores the glass on repair. Setup resolves the layer numbers,
 * subscribes to the rigidbody's collision event and finds the windshield. Dispose removes that
 * subscription, so Setup must run before any collision can be handled. Break can also be called
 * directly, which skips the collision filter.
 */
namespace VehicleDynamics.Breakdown
{
    using System;
    using UnityEngine;

    [Serializable]
    public class GlassBroken : Breakdown
    {
        private TellaDor.Vehicles.IWindshield windshield;
        private int pGroundLayer;
        private int pGroundTerrainLayer;
        private Renderer _renderer;

        public override Id Id => Id.GlassBroken;
        public override string Locution => "Locution_0048";

        public override void Setup(TellaDor.Vehicles.IUserVehicle userVehicle)
        {
            base.Setup(userVehicle);

            // Layer indices are looked up once by name. LayerMask.NameToLayer returns -1 for an
            // unknown name, and no collider's layer can equal -1.
            pGroundLayer = LayerMask.NameToLayer("P_Ground");
            pGroundTerrainLayer = LayerMask.NameToLayer("P_GroundTerrain");

            vehicle.VehicleRigidbody.OnVehicleCollision += OnVehicleCollision;
            windshield = userVehicle.GetComponentInVehicle<TellaDor.Vehicles.IWindshield>();
            _renderer = userVehicle.Model3D.GetComponentInChildren<VehicleMeshDescriptor>().mainSkinnedMesh;
        }

        private void OnVehicleCollision(CollisionData collisionData)
        {
            // Only hard impacts count, and hard contacts with colliders on the ground or terrain
            // layers are ignored.
            if (collisionData.Type == CollisionData.CollisionType.Hard &&
                collisionData.LastContactedCollider.gameObject.layer != pGroundLayer &&
                collisionData.LastContactedCollider.gameObject.layer != pGroundTerrainLayer)
            {
                Break();
            }
        }

        public override void Break()
        {
            windshield.SetInteriorGlassState(TellaDor.Vehicles.GLASS_STATE.BROKEN);
            base.Break();
        }

        public override void Repair()
        {
            windshield.SetInteriorGlassState(TellaDor.Vehicles.GLASS_STATE.NORMAL);
            base.Repair();
        }

        public override void Dispose()
        {
            vehicle.VehicleRigidbody.OnVehicleCollision -= OnVehicleCollision;
        }
    }
}
