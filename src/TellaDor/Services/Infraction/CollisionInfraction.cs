/*
 * Turns contacts reported by the main vehicle's rigidbody and its trailers' rigidbodies into
 * collision infractions. Three handlers process full collisions, raw collisions and triggers. Each
 * one drops ground, terrain, sand and "Carriable" contacts, then picks the infraction id and
 * category from a matching TagsToCheck entry or from whether a remote user vehicle was hit, and
 * raises _isInfringing for a short window through a cooldown coroutine. Update feeds that flag
 * into a FilteredSignalEdge whose OnHigh calls FireInfractionEvent, which also increments a per-id
 * counter read by EventCount. Init has to run first, since it resolves the layers, seeds the
 * counters and creates the edge.
 */
using System;
using System.Collections;
using TellaDor.Vehicles;
using UnityEngine;
using VehicleDynamics;
using Zenject;
using System.Collections.Generic;
using Perception;
namespace TellaDor.Services.Infraction
{
    public class CollisionInfraction : InfractionMonobehaviour
    {
        /// <summary>
        /// Inspector entry that maps a tag to the infraction id and category to report;
        /// collisionIntensity Soft sends that tag to the raw-collision path instead of the
        /// full-collision path.
        /// </summary>
        [Serializable]
        public class TagInfractionId
        {
            public Tags Tag;
            public Category category;
            public CollisionIntensity collisionIntensity;
            public InfractionId InfractionId;
        }

        /// <summary>
        /// Scanned in list order, so in OnCollisionDetected the first entry whose tag the hit
        /// object carries wins.
        /// </summary>
        public List<TagInfractionId> TagsToCheck;
        /// <summary>
        /// Copy of the inherited category taken in Init, so the handlers can restore it before
        /// choosing a tag-specific one.
        /// </summary>
        private Category defaultCategory;
        /// <summary>
        /// Passed as the second argument of the FilteredSignalEdge built in Init; TimeToHigh is the
        /// first.
        /// </summary>
        public float TimeToLowColdDownTime;
        public float TimeToHigh;
        private VehicleDynamics.IVehicleService vehicleService;
        private IVehicleSpawnerService vehicleSpawnerService;
        private IVehicle _query;
        /// <summary>
        /// Event count per infraction id, seeded in Init with Collision, InstructorCollision and
        /// every id in TagsToCheck, each at zero.
        /// </summary>
        private Dictionary<InfractionId, int> _countDictionary = new Dictionary<InfractionId, int>();

        /// <summary>
        /// Raw flag fed to the signal edge each frame; true from a detected contact until the
        /// matching cooldown coroutine clears it.
        /// </summary>
        private bool _isInfringing;
        /// <summary>
        /// Latch that keeps new contacts from starting a second cooldown while one is running.
        /// </summary>
        private bool _infractionSent = false;

        private int pUserVehicleLayer;
        private int pGroundLayer;
        private int pGroundTerrainLayer;
        private FilteredSignalEdge flankedCollisionSignalEdge;
        private int _pSandTerrainLayer;

        public override bool IsInfringing()
        {
            // Reports the edge's raw input, so it follows _isInfringing rather than the moment the
            // event fired.
            return flankedCollisionSignalEdge != null && flankedCollisionSignalEdge.RawSignal;
        }

        public override int EventCount
        {
            get
            {
                // Before Init the dictionary is empty and 0 is returned; afterwards the entry for
                // the current id is read.
                if (_countDictionary.Count != 0)
                {
                    return _countDictionary[this.id];
                }
                return 0;
            }
        }
        /// <summary>
        /// Zenject method injection, which runs before Init; Init relies on vehicleService being
        /// set.
        /// </summary>
        [Inject]
        private void Inject(VehicleDynamics.IVehicleService vehicle, IVehicleSpawnerService vehicleSpawner)
        {
            vehicleSpawnerService = vehicleSpawner;
            vehicleService = vehicle;
        }

        public override void Init()
        {
            // Layer indices are cached so the handlers compare integers per contact instead of
            // resolving names each time.
            pUserVehicleLayer = LayerMask.NameToLayer("P_UserVehicle");
            _pSandTerrainLayer = LayerMask.NameToLayer("P_SandTerrain");
            pGroundLayer = LayerMask.NameToLayer("P_Ground");
            pGroundTerrainLayer = LayerMask.NameToLayer("P_GroundTerrain");
            _countDictionary.Add(InfractionId.Collision, 0);
            _countDictionary.Add(InfractionId.InstructorCollision, 0);
            defaultCategory = category;
            // Ids repeated across entries, or equal to the two seeded ids, are added only once.
            foreach (var tagInfraction in TagsToCheck)
            {
                if (!_countDictionary.ContainsKey(tagInfraction.InfractionId))
                {
                    _countDictionary.Add(tagInfraction.InfractionId, 0);
                }
            }

            // Without a main vehicle body no handlers or edge are set up, and Update and
            // OnDisable then skip the null edge.
            _query = vehicleService.MainVehicle.Dynamics;
            if (_query != null)
            {
                _query.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;
                foreach (var trailer in vehicleService.Trailers)
                {
                    trailer.Dynamics.VehicleRigidbody.OnVehicleCollision += OnCollisionDetected;
                }
                // Raw collisions and triggers are taken from the main body only; trailers report
                // only full collisions.
                _query.VehicleRigidbody.OnVehicleRawCollision += OnRawCollisionDetected;
                _query.VehicleRigidbody.OnVehicleTrigger += OnTriggerDetected;
                flankedCollisionSignalEdge = new FilteredSignalEdge(TimeToHigh, TimeToLowColdDownTime);
                // Primes the edge with a false sample before the first frame.
                flankedCollisionSignalEdge.Update(false);
                // OnDisable removes this handler and OnEnable adds it back.
                flankedCollisionSignalEdge.OnHigh += OnCollisionSignalEdgeDetected;
            }
            _initialized = true;
        }


        private void OnCollisionSignalEdgeDetected()
        {
            FireInfractionEvent();
        }

        /// <summary>
        /// Cached yield instructions are reused by every cooldown run; collision contacts hold the
        /// flag for 1 second, cone triggers for 0.05 seconds.
        /// </summary>
        private readonly WaitForSeconds setInfractionToFalseCooldown = new WaitForSeconds(1);

        private readonly WaitForSeconds triggerInfractionToFalseCooldown = new WaitForSeconds(0.05f);

        private void OnTriggerDetected(Collider obj)
        {
            GameObject objectCollider = obj.gameObject;
            // Reset first, so the early returns for ignored contacts leave the default category in
            // place.
            category = defaultCategory;
            if (objectCollider.layer == pGroundLayer || objectCollider.layer == pGroundTerrainLayer || objectCollider.layer == _pSandTerrainLayer)
            {
                return;
            }


            if (objectCollider.CompareTag("Carriable"))
            {
                return;
            }

            // Only cone triggers count here; the id and category come from the TagsToCheck entry
            // whose InfractionId is ConeCollision.
            if (objectCollider.GetComponentInParent<MultiTag>() && MultiTagUtils.HasTag(objectCollider, Tags.Cone))
            {
                id = TagsToCheck.Find(x => x.InfractionId == InfractionId.ConeCollision).InfractionId;
                category = TagsToCheck.Find(x => x.InfractionId == InfractionId.ConeCollision).category;

                // A cone trigger at time t holds _isInfringing until about t+0.05 s, after which
                // the next trigger can raise it again.
                if (!_infractionSent)
                {
                    _infractionSent = true;
                    _isInfringing = true;
                    StartCoroutine(SetTriggerInfractionToFalse());
                }
            }
        }

        private void OnCollisionDetected(CollisionData obj)
        {
            // Contacts arriving while this GameObject is inactive are ignored, but the
            // subscription stays in place.
            if (!gameObject.activeSelf) return;

            GameObject objectCollider = obj.LastContactedCollider.gameObject;
            if (objectCollider.layer == pGroundLayer || objectCollider.layer == pGroundTerrainLayer || objectCollider.layer == _pSandTerrainLayer)
            {
                return;
            }

            if (objectCollider.CompareTag("Carriable"))
            {
                return;
            }

            // Scans TagsToCheck in order. A Soft match aborts the whole handler and leaves that
            // contact to OnRawCollisionDetected. A non-Soft match sets its id and category and
            // stops the scan. Each non-matching entry resets to Collision and the default
            // category. Example: [tag A, tag B Hard] with an object tagged B gives Collision after
            // A, then B's id. With an empty list, id and category keep their previous values.
            if (objectCollider.GetComponentInParent<MultiTag>())
            {
                foreach (var tagInfraction in TagsToCheck)
                {
                    if (MultiTagUtils.HasTag(objectCollider, tagInfraction.Tag))
                    {
                        if (tagInfraction.collisionIntensity == CollisionIntensity.Soft)
                        {
                            return;
                        }

                        id = tagInfraction.InfractionId;
                        category = tagInfraction.category;
                        break;
                    }

                    category = defaultCategory;
                    id = InfractionId.Collision;
                }

                // A train hit schedules a respawn 2 seconds later, whether or not the infraction
                // latch is already set.
                if (MultiTagUtils.HasTag(objectCollider, Tags.Train))
                {
                    StartCoroutine(SpawnOnCollisionWithTrain(objectCollider, 2.0f));
                }
            }
            else
            {
                // An untagged hit on the user-vehicle layer that the service reports as remote
                // counts as InstructorCollision; everything else is plain Collision.
                if (objectCollider.layer == pUserVehicleLayer && vehicleService.IsRemoteVehicle(objectCollider.transform))
                {
                    category = defaultCategory;
                    id = InfractionId.InstructorCollision;
                }
                else
                {
                    category = defaultCategory;
                    id = InfractionId.Collision;
                }
            }

            // Id and category are overwritten above even while a cooldown runs, so the id counted
            // when the edge fires is the last one chosen.
            if (!_infractionSent)
            {
                _infractionSent = true;
                _isInfringing = true;
                StartCoroutine(SetInfractionToFalse());
            }
        }

        private void OnRawCollisionDetected(Collider obj)
        {
            // Checked first, so raw contacts during any active cooldown are skipped before any
            // layer or tag lookups.
            if (_infractionSent)
            {
                return;
            }

            GameObject objectCollider = obj.gameObject;
            if (objectCollider.layer == pGroundLayer || objectCollider.layer == pGroundTerrainLayer || objectCollider.layer == _pSandTerrainLayer)
            {
                return;
            }


            if (objectCollider.CompareTag("Carriable"))
            {
                return;
            }

            if (objectCollider.GetComponentInParent<MultiTag>() != null)
            {
                // Only Soft entries are considered here. The first Soft entry whose tag the object
                // carries sets id and category and starts the 1-second cooldown; a contact with no
                // Soft match does nothing.
                foreach (var tagInfraction in TagsToCheck)
                {
                    if (tagInfraction.collisionIntensity == CollisionIntensity.Soft)
                    {
                        if (MultiTagUtils.HasTag(objectCollider, tagInfraction.Tag))
                        {
                            id = tagInfraction.InfractionId;
                            category = tagInfraction.category;
                            _infractionSent = true;
                            _isInfringing = true;
                            StartCoroutine(SetInfractionToFalse());
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits, asks the spawner for a new spawn, then deactivates the GameObject of the nearest
        /// Rigidbody at or above the hit object.
        /// </summary>
        private IEnumerator SpawnOnCollisionWithTrain(GameObject go, float time)
        {
            yield return new WaitForSeconds(time);
            vehicleSpawnerService.RequestSpawn();
            go.GetComponentInParent<Rigidbody>().gameObject.SetActive(false);
        }

        /// <summary>
        /// Clears the flag and the latch together, which reopens all three handlers.
        /// </summary>
        private IEnumerator SetInfractionToFalse()
        {
            yield return setInfractionToFalseCooldown;
            _isInfringing = false;
            _infractionSent = false;
        }

        private IEnumerator SetTriggerInfractionToFalse()
        {
            yield return triggerInfractionToFalseCooldown;
            _isInfringing = false;
            _infractionSent = false;
        }

        private void Update()
        {
            // Null-conditional because the edge exists only when Init found a main vehicle body.
            flankedCollisionSignalEdge?.Update(_isInfringing);
        }

        private void OnEnable()
        {
            // Before Init, or when no main body was found, there is no edge to subscribe to.
            if (_query == null)
            {
                return;
            }

            flankedCollisionSignalEdge.OnHigh += OnCollisionSignalEdgeDetected;
        }

        private void OnDisable()
        {
            if (flankedCollisionSignalEdge != null)
                flankedCollisionSignalEdge.OnHigh -= OnCollisionSignalEdgeDetected;
        }

        protected override void FireInfractionEvent()
        {
            // Ids not seeded in Init are not counted but still reach the base event.
            if (_countDictionary.ContainsKey(id))
            {
                _countDictionary[id]++;
            }

            base.FireInfractionEvent();
        }

        public override void Dispose()
        {
            _countDictionary.Clear();
            _countDictionary = null;
            // Removes the same handlers Init added, including each trailer's collision event, but
            // only when Init ran and the body is still present.
            if (_initialized && ObjectUtil.IsNotNull(_query))
            {
                _query.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;
                foreach (var trailer in vehicleService.Trailers)
                {
                    trailer.Dynamics.VehicleRigidbody.OnVehicleCollision -= OnCollisionDetected;
                }
                _query.VehicleRigidbody.OnVehicleTrigger -= OnTriggerDetected;
                _query.VehicleRigidbody.OnVehicleRawCollision -= OnRawCollisionDetected;
            }
            base.Dispose();
        }

    }
}
