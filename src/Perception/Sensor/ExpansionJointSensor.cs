/*
 * Detects when the main vehicle's wheels cross an expansion joint and raises OnActivation(true) on
 * entry and OnActivation(false) on exit. Each Update first scans sight stimuli tagged as expansion
 * joints, which sets an area flag and, within maxDistance, subscribes to the joint's trigger
 * events so snow-plow contacts are listed; it then checks each wheel, only while a joint is in the
 * area. A wheel counts as on the joint when its ground hit's physic material, or a sphere cast
 * along its path since the last frame, has the joint material name. Init must run first to build
 * the collections and the ground layer mask.
 */
using System.Collections.Generic;
using System.Linq;
using Perception.Stimulus;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using static VehiclePhysics.VehicleBase;

namespace Perception.Sensor
{
    [System.Serializable]
    public class ExpansionJointSensor : SensorBase
    {

        // Datos de salida
        private Vector3 auxDirection = Vector3.zero;
        
        // Otros
        private Dictionary<WheelState, bool> isWheelInExpansionJoint = new Dictionary<WheelState, bool>();
        /// <summary>
        /// Per-wheel state keyed by WheelState: whether the wheel was on a joint last frame, and
        /// where it was last frame; both are filled lazily the first time each wheel is checked.
        /// </summary>
        private Dictionary<WheelState, Vector3> wheelPosition = new Dictionary<WheelState, Vector3>();

        // Parametros
        private string expansionJointPhysicMaterialName = "ExpansionJoint";
        private float maxRaycastDistance = 10.0f;


        // Componentes
        private Dictionary<GameObject, RigidBodyObservable> _expasionJointObservables;
        private List<GameObject> _expasionJointInContact;

        private IVehicleService vehicleService;
        private int pGroundLayer;

        /// <summary>
        /// True if any stimulus in the current pass carries the ExpansionJoint tag, whatever its
        /// distance; it gates the wheel checks.
        /// </summary>
        private bool expansionJointInArea;     
        /// <summary>
        /// Remembers that an entry event was raised, so leaving the area can send the matching
        /// false event.
        /// </summary>
        private bool expansionJointWheelContactDetected;

        [Range(0.1f, 5f)] public float maxDistance;
        /// <summary>
        /// True while at least one snow-plow-tagged object is inside a subscribed joint's trigger.
        /// </summary>
        [HideInInspector] public bool ExpasionJointDetected => _expasionJointInContact.Count > 0;
        private IEnumerable<SightStimulus> EntitiesDetected { get; set; }
        
        
        public void Init(IEnumerable<SightStimulus> entitiesDetected, IVehicleService vehicleService)
        {
            _expasionJointObservables = new Dictionary<GameObject, RigidBodyObservable>();
            _expasionJointInContact = new List<GameObject>();
            EntitiesDetected = entitiesDetected;
            this.vehicleService = vehicleService;
            // Builds a bit mask with one bit per named layer. Example: if P_Ground were layer 8
            // and P_GroundTerrain layer 9, the mask would be 256 | 512 = 768.
            pGroundLayer = 1 << LayerMask.NameToLayer("P_Ground");
            pGroundLayer = pGroundLayer | (1 << LayerMask.NameToLayer("P_GroundTerrain"));
        }

        public override void Update()
        {
            if (!enabled) return;
            CheckEntities();
            CheckWheelsContact();
            
        }

        private void CheckEntities()
        {
            // Cleared on every pass so the area flag reflects only the stimuli seen this frame.
            expansionJointInArea = false;
            foreach (var sightStimulus in EntitiesDetected)
            {
                if (ObjectUtil.IsNull(sightStimulus.multiTag)) continue;

                if (!sightStimulus.multiTag.Tags.Contains(Tags.ExpansionJoint)) continue;
                
                expansionJointInArea = true;

                if (sightStimulus.minDistance <= maxDistance)
                {
                    if (!_expasionJointObservables.Keys.Contains(((Transform) sightStimulus.Source).gameObject))
                    {
                        // A null from GetComponent is still stored in the dictionary, which marks
                        // the joint as seen without subscribing to any events.
                        RigidBodyObservable rigidbody =
                            ((Transform) sightStimulus.Source).gameObject.GetComponent<RigidBodyObservable>();
                        AddObservable(((Transform) sightStimulus.Source).gameObject, rigidbody);
                    }
                }
                else if (_expasionJointObservables.Keys.Contains(((Transform) sightStimulus.Source).gameObject))
                {
                    RemoveObservable(((Transform) sightStimulus.Source).gameObject,
                        _expasionJointObservables[((Transform) sightStimulus.Source).gameObject]);
                }
            }
        }

        private void RemoveObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver -= ExpansionJointInContact;
                rigidbodyObservable.OnTriggerExitObserver -= ExpansionJointOutContact;                
            }

            _expasionJointObservables.Remove(go);
        }

        private void AddObservable(GameObject go, RigidBodyObservable rigidbodyObservable)
        {
            if (ObjectUtil.IsNotNull(rigidbodyObservable))
            {
                rigidbodyObservable.OnTriggerEnterObserver += ExpansionJointInContact;
                rigidbodyObservable.OnTriggerExitObserver += ExpansionJointOutContact;                 
            }

            _expasionJointObservables.Add(go, rigidbodyObservable);
        }

        private void ExpansionJointOutContact(Collider col, GameObject self)
        {
            if (_expasionJointInContact.Contains(col.gameObject))
            {
                _expasionJointInContact.Remove(col.gameObject);
            }
        }


        private void ExpansionJointInContact(Collider col, GameObject self)
        {
            // Counts only objects whose MultiTag includes SnowPlow, each added once until its exit
            // event.
            if (ObjectUtil.IsNotNull(col.gameObject.GetComponent<MultiTag>())
                && col.gameObject.GetComponent<MultiTag>().Tags.Contains(Tags.SnowPlow) 
                && !_expasionJointInContact.Contains(col.gameObject))
            {
                _expasionJointInContact.Add(col.gameObject);
            }

        }

        public override void FinalizeInScene()
        {
            if (!enabled) return;
            
            _expasionJointObservables.Clear();
            _expasionJointObservables = null;
            _expasionJointInContact.Clear();
            _expasionJointInContact = null;
            
        }


        public event System.Action<bool> OnActivation;


        private void CheckWheelsContact()
        {
            if (expansionJointInArea)
            {
                bool isEntering = false;
                bool isExiting = false;

                // Results from every wheel are merged into two flags for the whole frame.
                IVehicle vehicle = vehicleService.MainVehicle.Dynamics;
                if (vehicle != null)
                {
                    foreach (WheelState wheel in vehicle.Wheels.WheelStates())
                    {
                        CheckWheelContact(wheel, ref isEntering, ref isExiting);
                    }

                }

                // An event fires only when the frame has entries without exits or exits without
                // entries; if one wheel enters as another leaves in the same frame, nothing is
                // raised. Example: front wheels reach the joint, so true; a later frame where they
                // leave gives false; when the rear wheels then reach it, true again.
                if (isEntering && !isExiting)
                {
                    
                    expansionJointWheelContactDetected = true;
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>    ENTRANDO EN JUNTA DE DILATACIÓN " + ((OnActivation == null) ? "(nadie registrado para recibir el evento)" : ""));
                    if (OnActivation != null)
                    {
                        OnActivation(true);
                    }
                }
                else if (isExiting && !isEntering)
                {
                    expansionJointWheelContactDetected = false;
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>    SALIENDO DE JUNTA DE DILATACIÓN " + ((OnActivation == null) ? "(nadie registrado para recibir el evento)" : ""));
                    if (OnActivation != null)
                    {
                        OnActivation(false);
                    }
                }
            }
            else
            {
                // Leaving the joint's detection area while an entry was last reported forces a
                // false event so listeners are not left in the active state;
                // isWheelInExpansionJoint keeps its last values.
                if (expansionJointWheelContactDetected)
                {
                    expansionJointWheelContactDetected = false;
                    Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>    FORZANDO SALIDA DE JUNTA DE DILATACIÓN " + ((OnActivation == null) ? "(nadie registrado para recibir el evento)" : ""));
                    if (OnActivation != null)
                    {
                        OnActivation(false);
                    }
                }
            }

        }

        private void CheckWheelContact(WheelState wheel, ref bool isEntering, ref bool isExiting)
        {
            // Se comprueban los materiales físicos de cada rueda
            bool isOnExpansionJoint = false;
            // A wheel seen for the first time starts as off the joint, so being on it in that
            // frame counts as entering.
            if (!isWheelInExpansionJoint.ContainsKey(wheel)) isWheelInExpansionJoint[wheel] = false;

            // The name comparison is exact and case-sensitive against
            // expansionJointPhysicMaterialName.
            if (wheel.lastGroundHit.physicMaterial != null)
            {
                isOnExpansionJoint = wheel.lastGroundHit.physicMaterial.name.Equals(expansionJointPhysicMaterialName);
                if (isOnExpansionJoint) Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> DETECTADA JUNTA POR MATERIAL (" + wheel.GetHashCode() + ")");
            }
            else
            {
                Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> NO hay material físico " + ((wheel.groundMaterial != null) ? (wheel.groundMaterial.physicMaterial != null ? wheel.groundMaterial.physicMaterial.name : "groundMaterial.null"): "null") +"(" + wheel.GetHashCode() + ")");
            }

            // Se comprueba la distancia recorrida por la rueda entre dos frames (si no, se usa un raycast)
            Vector3 thisWheelPosition = wheel.wheelCol.transform.position;
            // On a wheel's first frame the previous position equals the current one, so its travel
            // is zero.
            if (!wheelPosition.ContainsKey(wheel))
            {
                wheelPosition[wheel] = thisWheelPosition;
            }
            auxDirection = (thisWheelPosition - wheelPosition[wheel]);

            // Fallback: sweeps a sphere from last frame's position to this one over ground layers,
            // so a narrow joint crossed between frames is still found. The radius is the wheel's
            // normalizedLoad. The guard compares the travel length between frames against
            // maxRaycastDistance.
            if (!isOnExpansionJoint && auxDirection.magnitude < maxRaycastDistance)
            {
                // SphereCastAll reports every ground hit along the path, not only the nearest, so
                // the loop can find the joint behind other colliders.
                RaycastHit[] rch = Physics.SphereCastAll(wheelPosition[wheel], wheel.normalizedLoad,auxDirection ,auxDirection.magnitude, pGroundLayer);

                for(int i = 0; i < rch.Length; i++)
                {
                    if (rch[i].collider.sharedMaterial != null && rch[i].collider.sharedMaterial.name.Equals(expansionJointPhysicMaterialName))
                    {
                        isOnExpansionJoint = true;
                        break;
                    }
                }

                if (isOnExpansionJoint) Debug.Log(">>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>>> DETECTADA JUNTA POR RAYO magnitude: " + thisWheelPosition.magnitude + "(" + wheel.GetHashCode() + ")");
            }

            // Stored after the sweep so the next frame sweeps from here.
            wheelPosition[wheel] = thisWheelPosition;

            // Se actualiza la lista del coche y se levanta el evento pertinente
            if (isWheelInExpansionJoint[wheel] != isOnExpansionJoint)
            {
                // Reached only when the wheel's state differs from last frame; a wheel staying on
                // or off the joint sets neither flag.
                if (isOnExpansionJoint)
                {
                    isEntering = true;
                }
                else
                {
                    isExiting = true;
                }
                isWheelInExpansionJoint[wheel] = isOnExpansionJoint;
            }
        }
    }
}
