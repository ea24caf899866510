/*
 * Loads and unloads one bundle's prefabs under objectsRoot according to the camera visibility
 * decided by SnowSystemController. Culling callbacks there change the nHolding* counters directly;
 * SetActive(bool), ForceActive and SetActiveAdditional copy them into nCameras, nRearview and
 * nCamerasAdditional. SetActive then spawns when any applied counter is positive and the sphere is
 * not occluded, and unloads otherwise. While any applied counter is positive, Update asks the
 * system for an occlusion recheck every frame.
 */
using UnityEngine;
using System.Collections.Generic;
using TellaDor.Services;
using System;

namespace FENVENIA.DeformableSurfaceCulling
{
	public class SphereCullingFromBundleController : MonoBehaviour
	{
		
		public GameObject objectsRoot;
		
		[Space]
		public string bundleName = string.Empty;
		public List<string> bundleItems = new List<string>();

		public float Radius;
		public int index;

		public bool drawGizmo;
		public bool spawned;
        /// <summary>
        /// Set by SetOccluded; when true, it blocks rendering whatever the counters say.
        /// </summary>
        public bool occluded;

        /// <summary>
        /// Applied counts, read by ShouldRender and ShouldBeActive.
        /// </summary>
        public int nCameras;
        public int nRearview;
        public int nCamerasAdditional;

        /// <summary>
        /// Changed directly by culling callbacks and copied into the applied counts when the queued
        /// event is processed.
        /// </summary>
        public int nHoldingCameras;
        public int nHoldingRearview;
        public int nHoldingCamerasAdditional;

		TellaDor.Services.IBundleService bundleService;
		Coroutine coroutine;
		/// <summary>
		/// Incremented by each spawn and each unload; a load callback acts only if no later call
		/// has changed it.
		/// </summary>
		int loadRequest;

		public event Action<DeformableSurface> OnSpawn;
		public event Action<DeformableSurface> OnDestroy;

        public void SetActive(bool set)
        {
            nCameras = nHoldingCameras;
            SetActive();
        }

        public void ForceActive(bool b)
        {
            nRearview = nHoldingRearview;
            SetActive();
        }

        public void SetActiveAdditional(bool set)
        {
            nCamerasAdditional = nHoldingCamerasAdditional;
            SetActive();
        }

		public void SetActive()
		{	
			if(objectsRoot == null)
				return;

			CheckCoroutine();

            // drawGizmo mirrors the render decision.
            drawGizmo = ShouldRender();
            if (ShouldRender())
            {
                Spawn();
            }
            else
            {
                Unload();
            }
        }

		void Spawn()
		{
			if(bundleService != null && !spawned)
			{
				spawned = true;

				// Example: Spawn raises loadRequest to 1; if Unload raises it to 2 before the
				// assets arrive, the callback sees 1 != 2 and drops them.
				var request = ++loadRequest;
				bundleService.LoadAssets(bundleItems.ToArray(), "prefab", objects => { if (request == loadRequest) OnLoad(objects); });
			}
		}

		void OnLoad(UnityEngine.Object[] objects)
		{
			foreach(var o in objects)
			{
				// Each loaded object is cast to GameObject and cloned under objectsRoot; OnSpawn
				// receives the clone's DeformableSurface, or null if it has none.
				var go = Instantiate((GameObject)o);
				go.transform.parent = objectsRoot.transform;

                if (OnSpawn != null)
                {
                    OnSpawn(go.GetComponent<DeformableSurface>());
                }
            }
		}

		void Unload()
		{
			if(spawned == false)
				return;

			++loadRequest;
				
			// Children are collected first and destroyed in a second loop, so removing them does
			// not shift the indices being walked.
			var childs = new List<GameObject>();

			for (int i = 0; i < objectsRoot.transform.childCount; ++i)
				{
					var child = objectsRoot.transform.GetChild(i).gameObject;
					childs.Add(child);

                    if (OnDestroy != null)
                    {
						OnDestroy(child.GetComponent<DeformableSurface>());
                    }
				}

				for (int i = 0; i < childs.Count; ++i)
				{
					childs[i].transform.parent = null;
					DestroyImmediate(childs[i], false);
				}

				if(bundleService != null)
					spawned = !bundleService.UnloadBundle("xx_xx_smp/" + bundleName, true);
		}

        public void SetOccluded(bool set)
        {
            occluded = set;
            SetActive();
        }

        bool ShouldRender()
        {
            // Example: nCameras 0, nRearview 1 and not occluded gives true; occlusion gives false
            // whatever the counts are.
            return ((nCameras > 0 && !occluded) || (nRearview > 0 && !occluded) || (nCamerasAdditional > 0 && !occluded));
        }

        bool ShouldBeActive()
        {
            // Ignores occlusion, so an occluded sphere still requests rechecks and can reappear.
            return nCameras > 0 || nRearview > 0 || nCamerasAdditional > 0;
        }


		void CheckCoroutine()
		{
		}

		void Update()
		{
			// Requires SnowSystemController.instance to be set.
			if(ShouldBeActive())
            	SnowSystemController.instance.RequestVisibility(this);
		}

		public void SetBundle(TellaDor.Services.IBundleService bundle)
		{
			this.bundleService = bundle;
		}

		public void Init()
		{
			SetActive();
		}

		/// <summary>
		/// Only the main-camera applied count is cleared.
		/// </summary>
		public void ResetCameras()
		{
            nCameras = 0;
			SetActive();
		}

        public void Clear()
        {
            nCameras = 0;
            nRearview = 0;
            nCamerasAdditional = 0;
            SetActive();
        }

        public void FinalizeInEditor()
        {

        }
    }
}
