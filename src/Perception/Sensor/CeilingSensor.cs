/*
 * Reports whether an object tagged as a ceiling zone lies above a point attached to an origin
 * GameObject, rechecking about once per second with an upward raycast. Init must run first: it
 * stores the origin and offset and wires a FilteredSignalEdge whose high and low edges raise
 * onCeilingChanged with the raw result of the latest check.
 */
using UnityEngine;

namespace Perception.Sensor
{
    [System.Serializable]
    public class CeilingSensor : SensorBase
    {
        [SerializeField]
        public LayerMask layers = ~(0);

        private GameObject origin;
        private Vector3 offset;
        private FilteredSignalEdge flankedHasCeiling;
        private bool hasCeiling = false;

        private const string CEILING_ZONE_TAG = "T_Tunel";

        private float refresh = 1.0f;
        private float elapsedTime;

        public event System.Action<bool> onCeilingChanged;

        public void Init(GameObject i_origin, Vector3 i_offset)
        {
            origin = i_origin;
            offset = i_offset;
            flankedHasCeiling = new FilteredSignalEdge(0.1f, 0.1f);
            flankedHasCeiling.OnHigh += CeilingChanged;
            flankedHasCeiling.OnLow += CeilingChanged;
        }

        public override void OnEnable()
        {
            CheckCeiling();
            CeilingChanged();
        }

        public override void OnDisable()
        {
            // Zeroing the timer makes the first Update after re-enabling run a check right away.
            elapsedTime = 0.0f;
        }

        private void CeilingChanged()
        {
            if ( this.onCeilingChanged != null )
            {
                this.onCeilingChanged(IsIn);
            }

            return;
        }

        public bool IsIn
        {
            get 
            { 
                return hasCeiling;
            }
        }

        public bool IsOut
        {
            get
            {
                return !hasCeiling;
            }
        } 

        public override void Update()
        {
            if (elapsedTime == 0.0f)
            {
                CheckCeiling();
            }

            elapsedTime += Time.deltaTime;
            if ( elapsedTime > refresh )
            {
                // Example: at 60 frames per second with refresh 1, elapsedTime first exceeds 1
                // about 61 frames after a check, is zeroed, and the next Update checks again.
                elapsedTime = 0;
            }
        }

        private void CheckCeiling()
        {
            RaycastHit hit;
            // Casts up to 10 units from the origin position plus offset and keeps the result only
            // if the first collider hit carries CEILING_ZONE_TAG, so an untagged object above
            // hides any tagged ceiling beyond it.
            hasCeiling = Physics.Raycast(origin.transform.position + offset, Vector3.up, out hit, maxDistance: 10.0f, layerMask: (int) layers);
            if (hasCeiling)
            {
                hasCeiling = hit.collider.gameObject.CompareTag(CEILING_ZONE_TAG);
            }
            
            flankedHasCeiling.Update(hasCeiling);
        }

        public override void FinalizeInScene()
        {
            flankedHasCeiling.OnHigh -= CeilingChanged;
            flankedHasCeiling.OnLow -= CeilingChanged;
        }
    }
}
