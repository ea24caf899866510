/*
 * Decides which bundle-backed sphere areas have their objects loaded, by combining Unity
 * CullingGroup frustum events with a distance and ground-linecast occlusion test. Init finds every
 * SphereCullingFromBundleController, builds one BoundingSphere per controller whose array index
 * equals the controller's index, and starts the coroutine that applies culling events; the
 * SetCullingGroupFor* methods then attach one CullingGroup per camera for three camera sets (main,
 * rearview, additional). Culling callbacks update each controller's holding counter at once and
 * queue the sphere index; the coroutine later reruns occlusion and copies that counter into the
 * applied one. Active controllers also enqueue themselves each frame, and Update drains that queue
 * a few entries per frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

namespace FENVENIA.DeformableSurfaceCulling
{
	public class SnowSystemController : MonoBehaviour
	{
		/// <summary>
		/// Set by the first Awake; controllers reach the system through this field in their Update,
		/// so it must be set before any controller becomes active.
		/// </summary>
		public static SnowSystemController instance;

		/// <summary>
		/// One sphere per controller, built in Init from each controller's position and Radius;
		/// every CullingGroup is handed this same array, and nothing in this class updates it after
		/// Init.
		/// </summary>
		BoundingSphere[] boundingSpheres;
		/// <summary>
		/// Index i here matches boundingSpheres[i] and controllers[i].index, which is how a culling
		/// event's index is mapped back to its controller.
		/// </summary>
		SphereCullingFromBundleController[] controllers;

		/// <summary>
		/// One CullingGroup is added per registration call, so registering the same camera twice
		/// gives two groups whose callbacks both adjust the holding counters.
		/// </summary>
		List<CullingGroup> cullingGroups = new List<CullingGroup>();
		List<CullingGroup> rearviewGroups = new List<CullingGroup>();
        List<CullingGroup> _additionalCamerasGroups = new List<CullingGroup>();

        /// <summary>
        /// Camera lists used by the occlusion checks; unlike the group lists, each holds a given
        /// camera at most once.
        /// </summary>
        List<Camera> _cameras = new List<Camera>();
        List<Camera> _rearviews = new List<Camera>();
        List<Camera> _additionalCameras = new List<Camera>();


        /// <summary>
        /// Controllers waiting for an occlusion recheck; RequestVisibility keeps each controller in
        /// it at most once.
        /// </summary>
        Queue<SphereCullingFromBundleController> spheresToCheck = new Queue<SphereCullingFromBundleController>();
		/// <summary>
		/// Upper bound on rechecks per frame: with 2 and five controllers queued, the queue empties
		/// over three frames. Close sets it to 0.
		/// </summary>
		public int SpheresToCheckPerFrame = 2;

		/// <summary>
		/// Forwarded from every controller in Init; see the note there on when handlers must be
		/// attached.
		/// </summary>
		public event Action<DeformableSurface> OnSpawn;
		public event Action<DeformableSurface> OnDestroy;

        private Ray ray;
        /// <summary>
        /// Receives the result of each ground linecast in OcludedByCamera.
        /// </summary>
        private RaycastHit hit;
	    private Vector3 direction;

		/// <summary>
		/// Set only by Close; once it is true, Update stops rechecking.
		/// </summary>
		bool closed;
		/// <summary>
		/// Linecasts hit only colliders on the two ground layers combined here in Awake.
		/// </summary>
		int layerMask;

		void Awake()
		{
			// Keeps a single instance, and a later copy destroys its own GameObject; Destroy takes
			// effect at the end of the frame, so the rest of Awake still runs on that copy.
			if(instance == null)	
				instance = this;
				else
				if(instance != this)
					Destroy(gameObject);
	
			closed = false;

			layerMask = 1 << LayerMask.NameToLayer("P_Ground");
			layerMask |= 1 << LayerMask.NameToLayer("P_GroundTerrain");
		}

		/// <summary>
		/// Must run before any SetCullingGroupFor* call, because those read boundingSpheres and
		/// controllers, which are built here.
		/// </summary>
		public void Init(TellaDor.Services.IBundleService bundleService)
		{
			// Starts the loop that applies queued culling events; it runs until StopAllCoroutines
			// in Close or OnDisable.
			StartCoroutine(CheckVisibilityOnStateChanged());

            controllers = FindObjectsOfType<SphereCullingFromBundleController>();
	
			boundingSpheres = new BoundingSphere[controllers.Length];

			for(int i = 0; i < controllers.Length; i++)
			{
				// Adding this class's own event delegate subscribes whatever handlers it holds at
				// this moment as one combined delegate. Handlers added to OnSpawn or OnDestroy
				// after Init are not forwarded, and if none are attached yet, nothing is
				// subscribed.
				controllers[i].OnSpawn += OnSpawn;
				controllers[i].OnDestroy += OnDestroy;

				controllers[i].SetBundle(bundleService);

				// Position and radius are captured now; the sphere does not follow later moves of
				// the controller.
				boundingSpheres[i] = new BoundingSphere(controllers[i].transform.position, controllers[i].Radius);

				controllers[i].index = i;
				// With all counters still zero this goes to Unload, which returns at once for a
				// controller that has not spawned.
				controllers[i].SetActive();
			}

        }

		public int GetNumCameras()
		{
			return _cameras.Count;
		}

		/// <summary>
		/// Adds a frustum CullingGroup for a main camera. Its events reach OnStateChanged and
		/// change only nHoldingCameras until the coroutine applies them.
		/// </summary>
		public void SetCullingGroupForCamera(Camera camera)
		{
			var cullingGroup = new CullingGroup();
			cullingGroup.targetCamera = camera;

            if(!_cameras.Contains(camera))
                _cameras.Add(camera);
            
			cullingGroup.SetBoundingSpheres(boundingSpheres);
			cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
			cullingGroup.onStateChanged = OnStateChanged;

			cullingGroups.Add(cullingGroup);

			// Re-evaluates every controller with its current applied counters; the new camera's
			// effect arrives later through culling events.
			foreach(var s in controllers)
				s.Init();
		}

		/// <summary>
		/// Same as for main cameras, but events go to OnRearview and the rearview counters.
		/// </summary>
		public void SetCullingGroupForRearview(Camera camera)
		{
			var cullingGroup = new CullingGroup();
			cullingGroup.targetCamera = camera;

            if(!_rearviews.Contains(camera))
                _rearviews.Add(camera);

			cullingGroup.SetBoundingSpheres(boundingSpheres);
			cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
			cullingGroup.onStateChanged = OnRearview;
			rearviewGroups.Add(cullingGroup);

			foreach(var s in controllers)
				s.Init();
		}

        /// <summary>
        /// Same pattern for the additional camera set, with events routed to OnAdditionalCameras.
        /// </summary>
        public void SetCullingGroupForAdditional(Camera camera)
        {
            var cullingGroup = new CullingGroup();
            cullingGroup.targetCamera = camera;

            if (!_additionalCameras.Contains(camera))
            {
                _additionalCameras.Add(camera);
            }

            cullingGroup.SetBoundingSpheres(boundingSpheres);
            cullingGroup.SetBoundingSphereCount(boundingSpheres.Length);
            cullingGroup.onStateChanged = OnAdditionalCameras;

            _additionalCamerasGroups.Add(cullingGroup);

            foreach (var s in controllers)
                s.Init();
        }

		//Clean Up
		void OnDisable()
		{
			// Zeroes the controller counters and disposes the groups before unsubscribing, so
			// spawned objects are unloaded while OnDestroy forwarding is still in place.
			ClearSystem();
			
			StopAllCoroutines();
				
				foreach(var c in controllers)
				{
					c.OnSpawn -= OnSpawn;
					c.OnDestroy -= OnDestroy;
				}

			boundingSpheres = null;
			controllers = null;

			cullingGroups = null;
			rearviewGroups = null;
            _additionalCamerasGroups = null;

            // Disabling the component also destroys its GameObject.
            Destroy(gameObject);
		}

		void Update()
		{
			if(spheresToCheck.Count == 0 || closed)
				return;

			for(int i = 0;i < SpheresToCheckPerFrame; i++)
			{
				// The queue can run empty partway through the per-frame budget.
				if(spheresToCheck.Count > 0)
				{	
					var tree = spheresToCheck.Dequeue();
					CheckCamerasVisibility(tree);
				}
			}
		}

		/// <summary>
		/// Active controllers call this every frame. The Contains check is a linear scan that keeps
		/// a controller from being queued twice.
		/// </summary>
		public void RequestVisibility(SphereCullingFromBundleController scc)
		{
			if(!spheresToCheck.Contains(scc)){
				spheresToCheck.Enqueue(scc);
			}
		}

		/// <summary>
		/// A controller is shown as soon as any registered camera does not occlude it, checking
		/// main, then rearview, then additional cameras. It is marked occluded only when every
		/// camera occludes it, or when there are no cameras at all. SetOccluded re-evaluates the
		/// controller immediately.
		/// </summary>
		public void CheckCamerasVisibility(SphereCullingFromBundleController cullingCont)
		{ 
			foreach(Camera c in _cameras)
			{
				if(!OcludedByCamera(c, cullingCont))
				{
					cullingCont.SetOccluded(false);
					return;
				}
			}

			foreach(Camera c in _rearviews)
			{
				if(!OcludedByCamera(c, cullingCont))
				{
					cullingCont.SetOccluded(false);
					return;
				}
			}

	        foreach(Camera c in _additionalCameras)
	        { 
	            if(!OcludedByCamera(c, cullingCont))
	            {
	                cullingCont.SetOccluded(false);
	                return;
	            }
	        }

			cullingCont.SetOccluded(true);
		}

		/// <summary>
		/// Returns true when the sphere counts as hidden from this camera. A null camera never
		/// hides it, and neither does a camera whose culling mask lacks the Water layer and whose
		/// name is not CameraDS(Clone).
		/// </summary>
		bool OcludedByCamera(Camera camera, SphereCullingFromBundleController sphere)
		{
			if(camera != null)
			{
              if(!((LayerMask)camera.cullingMask).IsLayerInLayerMask(LayerMask.NameToLayer("Water")) && camera.name != "CameraDS(Clone)")
                return false;
			
			// The camera's per-layer cull distance for Water is the range limit; a sphere centre
			// farther away than that is hidden without a linecast.
			float maxDist = camera.layerCullDistances[LayerMask.NameToLayer("Water")];

			if (Vector3.Distance(camera.transform.position, sphere.transform.position) > maxDist){
				return true;
			}

			// Aims at a point half the radius above the centre, so a sphere of Radius 4 is tested
			// 2 units above its position. Any ground collider between the camera and that point
			// hides the sphere.
			Vector3 offSet = new Vector3(0, sphere.Radius/2.0f, 0);

			if (Physics.Linecast(camera.transform.position, sphere.transform.position + offSet, out hit, layerMask))
			{
				return true;
			}
            }

			return false;
		}

		#region  ASync Visibility
		  // Queues to apply state changes several frames later when an event occured in the CullingGroup
	      Queue<int> queueCamera = new Queue<int>();
	      Queue<int> queueRearview = new Queue<int>();
          Queue<int> queueAdditional = new Queue<int>();

        /// <summary>
        /// Latest event per sphere index for each camera set; a newer event for the same index
        /// overwrites the older one before it is applied.
        /// </summary>
        Dictionary<int, CullingGroupEvent> eventsCamera = new Dictionary<int, CullingGroupEvent>();
        Dictionary<int, CullingGroupEvent> eventsRearview = new Dictionary<int, CullingGroupEvent>();
        Dictionary<int, CullingGroupEvent> eventsAdditional = new Dictionary<int, CullingGroupEvent>();

        /// <summary>
        /// Number of queued events applied per frame, shared across all three queues.
        /// </summary>
        public int groupsToCheck = 4;

	      /// <summary>
	      /// Callback from the main-camera CullingGroups. It adjusts the holding counter at once,
	      /// while the applied nCameras changes only when the coroutine handles the queued index.
	      /// Example: two main cameras seeing a sphere raise the counter to 2, and it drops to 0
	      /// only after both lose it.
	      /// </summary>
	      void OnStateChanged (CullingGroupEvent cullingEvent) 
	   {
	       var controller = GetController(cullingEvent.index);

	       if(cullingEvent.hasBecomeVisible)
	         controller.nHoldingCameras++;
	      
	       if(cullingEvent.hasBecomeInvisible)
	          controller.nHoldingCameras--;
	      	
	      
	       eventsCamera[cullingEvent.index] = cullingEvent;

	        // Use a queue even if we make the changes on next frame, changes can be too frequent for one frame
	          if (!queueCamera.Contains(cullingEvent.index))
	              queueCamera.Enqueue(cullingEvent.index);
	   }
	   
	   /// <summary>
	   /// Rearview counterpart of OnStateChanged, tracking nHoldingRearview.
	   /// </summary>
	   void OnRearview (CullingGroupEvent cullingEvent) 
	   {
	       var controller = GetController(cullingEvent.index);
	       if(cullingEvent.hasBecomeVisible)
	           controller.nHoldingRearview++;
	       
	       if(cullingEvent.hasBecomeInvisible)
	           controller.nHoldingRearview--;

	       eventsRearview[cullingEvent.index] = cullingEvent;

	       // Use a queue even if we make the changes on next frame, changes can be too frequent for one frame
	           if (!queueRearview.Contains(cullingEvent.index))
	               queueRearview.Enqueue(cullingEvent.index);
	   }

       /// <summary>
       /// Additional-camera counterpart, tracking nHoldingCamerasAdditional.
       /// </summary>
       void OnAdditionalCameras(CullingGroupEvent cullingEvent)
       {
           var controller = GetController(cullingEvent.index);
           if (cullingEvent.hasBecomeVisible)
               controller.nHoldingCamerasAdditional++;

           if (cullingEvent.hasBecomeInvisible)
               controller.nHoldingCamerasAdditional--;

           eventsAdditional[cullingEvent.index] = cullingEvent;

           // Use a queue even if we make the changes on next frame, changes can be too frequent for one frame
           if (!queueAdditional.Contains(cullingEvent.index))
               queueAdditional.Enqueue(cullingEvent.index);
       }

       /// <summary>
       /// After yielding each frame, makes up to groupsToCheck passes, and each pass takes one
       /// index from the first non-empty queue. Main events are therefore handled before rearview
       /// ones, and rearview before additional. Example: with groupsToCheck 4 and three main plus
       /// three rearview indices queued, one frame handles the three main indices and one rearview
       /// index.
       /// </summary>
       IEnumerator CheckVisibilityOnStateChanged()
	   {   
	       while (true)
	       {
	           yield return null;

	           for(int i = 0; i < groupsToCheck; i++)
	           {
	               if (queueCamera.Count > 0)
	               {
	                   CheckVisibility(eventsCamera[queueCamera.Dequeue()], Mode.Main);
	               }
	               else if (queueRearview.Count > 0)
	               {
	                   CheckVisibility(eventsRearview[queueRearview.Dequeue()],Mode.Rearview);
	               }
                    else if (queueAdditional.Count > 0)
                    {
                        CheckVisibility(eventsAdditional[queueAdditional.Dequeue()], Mode.Additional);
                    }
                }
	       }
	   }

       /// <summary>
       /// Linear search by index; First throws InvalidOperationException when no controller has
       /// that index.
       /// </summary>
       SphereCullingFromBundleController GetController(int index)
        {
            return controllers.Where(s => s.index == index).First();
        }

       /// <summary>
       /// Reruns the occlusion test first, then copies the holding counter of the given set into
       /// its applied counter and re-evaluates, so the controller spawns or unloads with the
       /// up-to-date count.
       /// </summary>
       void CheckVisibility(CullingGroupEvent cullingEvent, Mode mode)
        {
            var sphereController = GetController(cullingEvent.index);
            CheckCamerasVisibility(sphereController);

            if (mode == Mode.Main)
                sphereController.SetActive(true);

            if (mode == Mode.Rearview)
                sphereController.ForceActive(true);

            if (mode == Mode.Additional)
                sphereController.SetActiveAdditional(true);
        }

        /// <summary>
        /// With keepTrees, groups and cameras stay, and every controller is marked visible and
        /// re-evaluated. Otherwise applied counters are zeroed (which unloads spawned objects), all
        /// groups are disposed and the camera lists are emptied. Holding counters are not reset in
        /// either case.
        /// </summary>
        public void ClearSystem(bool keepTrees = false)
        {
            if (keepTrees)
            {
                foreach (var c in controllers)
                {
                    c.SetOccluded(false);
                    c.SetActive(true);
                }

                return;
            }

            ClearControllers();
            ClearCullingGroups();
            _cameras.Clear();
            _rearviews.Clear();
            _additionalCameras.Clear();


        }

        /// <summary>
        /// Drops only the main-camera state: each controller's nCameras is zeroed, main groups are
        /// disposed and _cameras is emptied. Rearview and additional groups and cameras remain.
        /// </summary>
        public void ClearSystemPivotChanged()
        {
            foreach (var c in controllers)
            {
                c.ResetCameras();
            }

            foreach (var c in cullingGroups)
            {
                c.Dispose();
            }

            cullingGroups.Clear();

            _cameras.Clear();
        }

        /// <summary>
        /// Each Clear zeroes that controller's applied counters and re-evaluates it, unloading
        /// anything spawned.
        /// </summary>
        public void ClearControllers()
        {
            foreach(var c in controllers)
            {
                c.Clear();
            }
        }

        public void ClearCullingGroups()
        {
            foreach (var c in cullingGroups)
            {
                c.Dispose();
            }

            foreach (var c in rearviewGroups)
            {
                c.Dispose();
            }

            foreach (var ac in _additionalCamerasGroups)
            {
                ac.Dispose();
            }

            cullingGroups.Clear();
            rearviewGroups.Clear();
            _additionalCamerasGroups.Clear();
        }

		#endregion

        /// <summary>
        /// Stops rechecks and event handling for good; nothing in this class clears closed again or
        /// recreates the queues and dictionaries set to null here.
        /// </summary>
        public void Close()
		{
			spheresToCheck.Clear();
			SpheresToCheckPerFrame = 0;

			closed = true;

			StopAllCoroutines();

            eventsCamera.Clear();
            eventsRearview.Clear();
            eventsAdditional.Clear();
            eventsCamera = null;
            eventsRearview = null;
            eventsAdditional = null;

            queueCamera.Clear();
            queueRearview.Clear();
            queueAdditional.Clear();
            queueCamera = null;
            queueRearview = null;
            queueAdditional = null;
        }

        /// <summary>
        /// Selects which holding counter CheckVisibility copies into its applied counterpart.
        /// </summary>
        enum Mode{
			Main, Rearview, Additional
		}
    }
}
