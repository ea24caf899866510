/*
 * Totals the volume of particles that touch this collider and reports it as mass through
 * OnMassVariation. The manager's collision handler calls ChangeVolume with each touching live
 * particle's sphere volume when gatherVolume is set, and kills the particle when
 * destroyParticlesOnContact is set. A coroutine clears the total after each fixed update when
 * resetVolumeEveryFixedUpdate is on. Update raises the event at most once per frame after any
 * change.
 */
using Obi;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.DeformableTerrains { 

    /// <summary>
    /// Particle detector works with any collider, it can count the volume that enters this collider and/or remove the particle from the scene
    /// </summary>
    [RequireComponent(typeof(ObiCollider))]
    [RequireComponent(typeof(BoxCollider))]
    public class ParticleDetector : MonoBehaviour
    {

        public delegate void MassVariation (float val);
        /// <summary>
        /// The empty default handler lets Update invoke the event without a null check.
        /// </summary>
        public event MassVariation OnMassVariation = delegate (float a) { return; };

        [Tooltip("Every particle it touches will be destroyed")]
        public bool destroyParticlesOnContact = false;
        [Tooltip("It will gather any volume information of the particles inside it")]
        public bool gatherVolume = false;
        [Tooltip("The volume will be reset to 0 every fixed update, useful to know the current volume inside the collider")]
        public bool resetVolumeEveryFixedUpdate = true;
        [Tooltip("Debug functionality. Prints on console the current volume in the counter.")]
        public bool printDebugInfo = false;
        
        /// <summary>
        /// The manager's SetCargoDensityToAllParticleDetectors overwrites this with its
        /// CargoDensity.
        /// </summary>
        [HideInInspector]
        public float density = 1;

        private float _volume = 0;
        private float _previousVolume = 0;
        private bool volumeHasChanged = false;
        private Coroutine _endOfFrameCoroutine;

        public float Volume {get { return _volume; }}

        public float Mass { get { return _volume * density; } }

        private void OnEnable()
        {     

            // With both flags off, the manager's collision handler does nothing for this detector,
            // so it disables itself.
            if (!destroyParticlesOnContact && !gatherVolume)
            {
                Debug.LogWarning("Particle Container component on object " + gameObject.name + " will do nothing with these settings. Disabling!");
                this.enabled = false;
                return;
            }            

            _endOfFrameCoroutine = StartCoroutine(EndOfFrameActions());
        }

        public void ResetVolume() {
            // Keeping the last total lets Update still report it after the reset to zero.
            _previousVolume = _volume;
            _volume = 0;

            volumeHasChanged = true;
        }

        public void ChangeVolume (float volumeOffset) {
            // Contacts arriving while disabled are dropped.
            if (this.enabled) {       
                _volume += volumeOffset;
                volumeHasChanged = true;
            }
        }

        public void SetMass(float newMass) {
            if (resetVolumeEveryFixedUpdate) {
                Debug.LogWarning("Do not use This method if you are calculating the volume inside a trigger every frame");
            }
            else {
                // For example, a mass of 10 with density 2 stores a volume of 5.
                _volume = newMass / density;
                volumeHasChanged = true;
            }

        }

        private IEnumerator EndOfFrameActions() {

            while (true) {

                yield return new WaitForFixedUpdate();

                if (printDebugInfo) {
                    if (gatherVolume && _previousVolume != _volume) {
                        Debug.Log(_volume);
                    }
                    
                }

                if (gatherVolume)
                {
                    if (resetVolumeEveryFixedUpdate) {
                        ResetVolume();
                    }
                }
            }                                       

        }

        private void Update() {

            if (volumeHasChanged) {
                // For example, with a previous total of 0.5, a current total of 0 after a reset
                // and density 2, this reports 1.
                OnMassVariation( Mathf.Max(_previousVolume, _volume) * density);
                volumeHasChanged = false;
            }
            
        }

        private void OnDisable()
        {
            if (_endOfFrameCoroutine != null) {
                // Stopping the coroutine here means a later OnEnable runs only one coroutine.
                StopCoroutine(_endOfFrameCoroutine);
                _endOfFrameCoroutine = null;
            }
        }

    }
}
