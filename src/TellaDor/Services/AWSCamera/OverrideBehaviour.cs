using System.Collections.Generic;
using TellaDor.SimulatorModes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.AWSCamera
{
    /// <summary>
    /// Behaviour que controla el override del fsm de la camara, es decir, el comportamiento por defecto de la camara puede ser sobreescrito
    /// por el comportamiento definido en este script.
    /// </summary>
    [RequireComponent(typeof(Pivot))]
    public class OverrideBehaviour : MonoBehaviour
    {
        ///<summary>
        ///  The list of pivot types where the camera from logic layer can be sways on
        /// </summary>
        [HideInInspector]
        public List<OverrideBehaviourType> Pivots = new List<OverrideBehaviourType>();

        private Pivot localPivot;

        /// <summary>
        /// The Pivot is guaranteed by RequireComponent.
        /// </summary>
        void Awake()
        {
            localPivot = GetComponent<Pivot>();
        }

        [Inject]
        private void Resolve(ISimulatorModes simMode)
        {
            if (!simMode.IsReplayMode())
            {
                simMode.IsInstructorMode();
            }
        }

        /// <summary>
        /// Gets the behaviour for the pivot type
        /// </summary>
        /// <returns>The pivot type info.</returns>
        /// <param name="ptype">The PivotType involved. </param>
        public OverrideBehaviourType GetOverrideBehaviourType(PIVOT_TYPE ptype)
        {
            // The first entry with the type wins, so later duplicates are ignored; null means
            // there is no override for that type.
            for (int i = 0; i < Pivots.Count; i++)
            {
                if (Pivots[i].PivotType == ptype)
                {
                    return Pivots[i];
                }
            }
            return null;
        }
    }
}
