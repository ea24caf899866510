/*
 * Turns all child renderers on or off by distance level against maxVisibleDistance, and routes the
 * actual switch through the shared Queue. Each callback sets shouldBeOn and a priority: HIGH near,
 * MEDIUM mid, LOW far. When useFixedPriority is set, fixedPriority is used instead. A job is
 * queued only when the first renderer's state differs from shouldBeOn. The queued action reads
 * shouldBeOn again when it runs, so it applies the latest decision. Invisibility always leads to
 * off.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Core.CullingSystem.Behaviours
{
    [Serializable]
    public class RendererCullingBehaviour : BaseCullingBehaviour
    {
        [SerializeField]
        public List<Renderer> renderers = new List<Renderer>();

        public bool useFixedPriority = false;

        public Priority fixedPriority = Priority.HIGH;
        /// <summary>
        /// Priority based on distance; every distance callback overwrites it, and it is ignored
        /// while useFixedPriority is true.
        /// </summary>
        private Priority priority = Priority.HIGH;

        /// <summary>
        /// Latest decision, read both when choosing to enqueue and again when the queued action
        /// runs.
        /// </summary>
        private bool shouldBeOn;

        protected override void Initialize()
        {
            FindRenderers();
        }

        public override void SetInvisibleBehaviour()
        {
            this.shouldBeOn = false;
            EnableRenderers();
        }

        public override void SetVeryNearDistanceBehaviour()
        {
            this.priority = Priority.HIGH;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.VeryNear, this.maxVisibleDistance);
            EnableRenderers();
        }

        public override void SetNearDistanceBehaviour()
        {
            this.priority = Priority.HIGH;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.Near, this.maxVisibleDistance); ;
            EnableRenderers();
        }

        public override void SetMidNearDistanceBehaviour()
        {
            this.priority = Priority.HIGH;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.MidNear, this.maxVisibleDistance); ;
            EnableRenderers();
        }

        public override void SetMidDistanceBehaviour()
        {
            this.priority = Priority.MEDIUM;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.Mid, this.maxVisibleDistance);
            EnableRenderers();
        }

        public override void SetMidFarDistanceBehaviour()
        {
            this.priority = Priority.MEDIUM;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.MidFar, this.maxVisibleDistance);
            EnableRenderers();
        }

        public override void SetFarDistanceBehaviour()
        {
            this.priority = Priority.LOW;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.Far, this.maxVisibleDistance); 
            EnableRenderers();
        }

        public override void SetVeryFarDistanceBehaviour()
        {
            this.priority = Priority.LOW;
            this.shouldBeOn = CullingUtils.IsCloserOrEqual(LodLevel.VeryFar, this.maxVisibleDistance);
            EnableRenderers();
        }

        private void FindRenderers()
        {
            // Clearing first drops any renderers assigned in the inspector, so the list holds
            // exactly the renderers in the hierarchy at Initialize.
            renderers.Clear();
            renderers.AddRange(GetComponentsInChildren<Renderer>());
        }

        private void EnableRenderers()
        {
            if (HasToUpdate(ShouldBeOn()))
            {
                // Example: Near sets shouldBeOn true and enqueues. If Far sets it false before
                // that action runs, the action applies false.
                Queue.Enqueue(this, () => DoEnable(ShouldBeOn()), GetPriority());
            }
        }

        private bool ShouldBeOn()
        {
            return shouldBeOn;
        }

        private bool HasToUpdate(bool newState)
        {
            // Only the first renderer is sampled. With an empty list, nothing is ever enqueued.
            return renderers.Count > 0 && renderers[0].enabled != newState;
        }

        private Priority GetPriority()
        {
            // Example: Far with useFixedPriority false gives LOW; with useFixedPriority true it
            // gives fixedPriority, HIGH by default.
            if (useFixedPriority == false)
            {
                return priority;
            }
            return fixedPriority;
        }

        private void DoEnable(bool enable)
        {
            foreach (Renderer renderer in renderers)
            {
                renderer.enabled = enable;
            }
        }
    }
}
