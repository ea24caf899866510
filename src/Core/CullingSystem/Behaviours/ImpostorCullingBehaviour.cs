/*
 * Swaps between a set of full-detail objects and a single impostor object. Initialize shows the
 * full set and hides the impostor. MidFar brings the full set back and Far switches to the
 * impostor, while the other distance levels leave the current state as it is. Every change first
 * stops running coroutines so only the latest swap proceeds. During a swap, at least one
 * representation stays active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    [Serializable]
    public class ImpostorCullingBehaviour : BaseCullingBehaviour
    {
        [SerializeField] public List<GameObject> GONoImpostors = new List<GameObject>();
        public GameObject ImpostorGo;

        protected override void Initialize()
        {
            // Overrides any inspector value, so the branch in SetVisibleBehaviour depends on
            // MidFar's enum value compared with Far's.
            maxVisibleDistance = LodLevel.Far;
            ImpostorGo.SetActive(false);
            foreach (var item in GONoImpostors)
            {
                item.SetActive(true);
            }
        }

        public override void SetVisibleBehaviour()
        {
            // On becoming visible the swap runs with forceOneFrameSwap true. The distance hook
            // that the sphere calls right after may replace it at MidFar or Far.
            StopAllCoroutines();
            if(CullingUtils.IsCloserOrEqual(LodLevel.MidFar, maxVisibleDistance))
                StartCoroutine(DisableImpostor(true));
            else
                StartCoroutine(EnableImpostor(true));
        }

        public override void SetInvisibleBehaviour()
        {
            StopAllCoroutines();
            StartCoroutine(SetInvisible(false));
        }

        public override void SetVeryNearDistanceBehaviour()
        {
        
        }

        public override void SetNearDistanceBehaviour()
        {
        
        }

        public override void SetMidNearDistanceBehaviour()
        {
            
        }

        public override void SetMidDistanceBehaviour()
        {
        
        }

        public override void SetMidFarDistanceBehaviour()
        {
            StopAllCoroutines();
            StartCoroutine(DisableImpostor(false));
        }

        public override void SetFarDistanceBehaviour()
        {
            StopAllCoroutines();
            StartCoroutine(EnableImpostor(false));
        }

        public override void SetVeryFarDistanceBehaviour()
        {
        
        }

        /// <summary>
        /// With forceOneFrameSwap false, one object is toggled per frame; with true, all of them
        /// are toggled in the same frame after the single yield. Example: three objects with false
        /// yield four times, once after the impostor and once after each object.
        /// </summary>
        IEnumerator EnableImpostor(bool forceOneFrameSwap)
        {
            ImpostorGo.SetActive(true);
            yield return null;
            foreach (var item in GONoImpostors)
            {
                item.SetActive(false);
                if (!forceOneFrameSwap)
                    yield return null;
            }
        }

        IEnumerator DisableImpostor(bool forceOneFrameSwap)
        {
            foreach (var item in GONoImpostors)
            {
                item.SetActive(true);
                if (!forceOneFrameSwap)
                    yield return null;
            }
            // The impostor is hidden only after all the originals are back on.
            ImpostorGo.SetActive(false);
        }

        IEnumerator SetInvisible(bool forceOneFrameSwap)
        {
            foreach (var item in GONoImpostors)
            {
                item.SetActive(false);
                if (!forceOneFrameSwap)
                    yield return null;
            }
            ImpostorGo.SetActive(false);
        }
    }
}
