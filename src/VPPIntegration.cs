/*
 * Adapts a visual vehicle prefab to the vehicle physics. Apply destroys the listed game objects,
 * disables the listed behaviours, then reassigns collider layers and tells the vehicle its
 * colliders changed. Apply runs in Start or on demand from the context menu. Editor context-menu
 * helpers refill the axle, disable and destroy lists by scanning children, and OnValidate logs a
 * missing vehicle or bad axle entries.
 */
using NorvoVia;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using System.Text.RegularExpressions;

/// <summary>
/// This VPP custom component allows to adapting the Source 3D visual prefab from VBP to VPP
/// </summary>
/// <remarks>
/// This component do some actions to do the source prefab compatible with VPP.
/// - It tries to automatically fill the lists of behaviours to disable (input, audio and performance display) and gameobjects (only animator).
/// - It disables the unnecessary behaviours
/// - It destroys the animators
/// - It moves the collider to a specific layer to the EngineSound Trigger.
/// </remarks> 
public class VPPIntegration : MonoBehaviour
{
	public VehicleBase vehicle;
	public Rigidbody cameraTarget;

	[Header("When to apply")]
	[Tooltip("Decide when to apply the necessary integration actions")]
	public WhenToApply whenToApply;

	[Header("Colliders Layer")]
	[Tooltip("Keep empty to ignore")]
	public ColliderLayerChangerManager layerChanger;

	public List<GameObject> gameObjectsToDestroy;

	[Header("List of gameObjects to destroy")]
	public bool destroyGameObjects = true;

	[Header("List of miscellaneous transforms for Tellador usage")]
	public List<Transform> miscellaneousTransforms;

	[Header("List of components to disable")]
	public bool disableComponents = true;
	public List<MonoBehaviour> componentsToDisable;

	[Header("Axle List")]
	public List<AxlePhysicIntegration> axlesIntegrationList;

	/// <summary>
	/// Component types whose game objects HelpFillDestroyList collects; matching is on the exact
	/// type, so subclasses are not picked up.
	/// </summary>
	private readonly List<Type> destroyHelp = new List<Type>() {
						typeof(Animator)
					};

	/// <summary>
	/// Exact component types that HelpFillDisableList adds to componentsToDisable; subclasses of
	/// these types are not matched.
	/// </summary>
	private readonly List<Type> disableHelp = new List<Type>() {
						typeof(VPStandardInput),
						typeof(VPAudio),
						typeof(VPPerformanceDisplay),
					};

	void Start()
	{
		if (whenToApply == WhenToApply.Start)
		{
			Apply();
		}
	}


	[ContextMenu("Apply")]
	public void Apply()
	{
		// Destroy is deferred to the end of the frame, so colliders under destroyed objects are
		// still reached by the layer change in this same call.
		DestroyGameObjects();
		DisableComponents();
		ChangeLayer();
	}

	private void DestroyGameObjects()
	{
		if (destroyGameObjects)
		{
			gameObjectsToDestroy.ForEach(go => Destroy(go));
		}
	}

	private void DisableComponents()
	{
		if (disableComponents)
		{
			componentsToDisable.ForEach(component => component.enabled = false);
		}
	}

	private void ChangeLayer()
	{
		// The layer changer returns early when changeLayers is off, but the mask is still computed
		// and the vehicle is still notified.
		layerChanger.CalculateLayerMask();
		layerChanger.Apply(gameObject);
		// Runs after the layers are reassigned, so the vehicle is notified of the new collider
		// layers.
		vehicle.NotifyCollidersChanged();
	}

	[Serializable]
	public class AxlePhysicIntegration
	{
		public int axleIndex;
		public VPWheelCollider leftWheelCollider;
		public VPWheelCollider rightWheelCollider;
		public VPWheelCollider uniqueWheelCollider;

		public VPWheelCollider LeftWheelCollider { get { return leftWheelCollider; } }
		public VPWheelCollider RightWheelCollider { get { return rightWheelCollider; } }
		public VPWheelCollider UniqueWheelCollider { get { return uniqueWheelCollider; } }

		/// <summary>
		/// True only when the single wheel is set and both side slots are empty.
		/// </summary>
		public bool HasUniqueWheel
		{
			get
			{
				return uniqueWheelCollider != null && leftWheelCollider == null && rightWheelCollider == null;
			}
		}

		public bool IsValid()
		{
			// Valid with both side wheels set, or with a unique wheel whatever the side slots
			// hold.
			return (leftWheelCollider != null && rightWheelCollider != null) || uniqueWheelCollider != null;
		}
	}

	[ContextMenu("Help Fill")]
	private void HelpWheel()
	{
		// Overwrites the vehicle reference with the VehicleBase on this same object, or null if
		// there is none.
		vehicle = GetComponent<VehicleBase>();
		HelpFillAxles();
		HelpFillDisableList();
		HelpFillDestroyList();
	}

	[ContextMenu("Help Fill Axles")]
	private void HelpFillAxles()
	{
		if (axlesIntegrationList == null)
		{
			axlesIntegrationList = new List<AxlePhysicIntegration>();
		}
		else
		{
			// Existing entries are cleared, so manual edits to the axle list are lost.
			axlesIntegrationList.Clear();
		}

		var wheels = GetComponentsInChildren<VPWheelCollider>(true);
		// Assumes two wheels per axle; five wheel colliders give two axles (5 / 2 = 2), so the
		// fifth wheel is never assigned.
		int axleCount = wheels.Length / 2;
		for (int i = 0; i < axleCount; i++)
		{
			var axle = new AxlePhysicIntegration();
			axle.axleIndex = i;
			// Each axle scans every wheel and keeps only those whose number equals its index.
			ParseName(axle, wheels);
			axlesIntegrationList.Add(axle);
		}
	}

	private void ParseName(AxlePhysicIntegration axle, VPWheelCollider[] wheels)
	{
		// Matches names that end in wheel_, a number, an underscore and L or R, ignoring case;
		// e.g. Wheel_0_L is the left wheel of axle 0.
		var pattern =  new Regex(@"wheel_(\d)+_(L|R)$", RegexOptions.IgnoreCase | RegexOptions.RightToLeft);

		foreach (var wheel in wheels)
		{
			var wheelName = WheelName(wheel);
			var match = pattern.Match(wheelName);
			if (match.Success)
			{
				int index = int.Parse(match.Groups[1].Value);
				// The side letter is compared case-insensitively, like the pattern.
				bool left = match.Groups[2].Value.Equals("L", StringComparison.OrdinalIgnoreCase);

				// A later wheel matching the same axle and side replaces an earlier one.
				if (index == axle.axleIndex)
				{
					if (left)
					{
						axle.leftWheelCollider = wheel;
					}
					else
					{
						axle.rightWheelCollider = wheel;
					}
				}
			}
		}
	}

	private string WheelName(VPWheelCollider wheel)
	{
		// Uses the wheel transform's name when one is set, otherwise the collider object's name.
		return (wheel.wheelTransform != null) ?
			wheel.wheelTransform.name :
			wheel.name;
	}


	[ContextMenu("Help Fill Disable List")]
	private void HelpFillDisableList()
	{
		// Includes inactive children; entries already in the list are skipped, so running it again
		// adds no duplicates.
		var helped = GetComponentsInChildren<MonoBehaviour>(true);
		foreach (var comp in helped)
		{
			bool hasToDisable = disableHelp.Contains(comp.GetType());
			bool alreadyExists = componentsToDisable.Contains(comp);
			if (hasToDisable && !alreadyExists)
			{
				componentsToDisable.Add(comp);
			}
		}
	}


	[ContextMenu("Help Fill Destroy List")]
	private void HelpFillDestroyList()
	{
		// Adds the game object of each matching component, including inactive ones, and each
		// object only once.
		var helped = GetComponentsInChildren<Component>(true);
		foreach(var comp in helped)
		{
			bool hasToDestroy = destroyHelp.Contains(comp.GetType());
			bool alreadyExists = gameObjectsToDestroy.Contains(comp.gameObject);
			if (hasToDestroy && !alreadyExists)
			{
				gameObjectsToDestroy.Add(comp.gameObject);
			}
		}
	}

	private void OnValidate()
	{
		// Axle checks are skipped while the vehicle is unset.
		if (vehicle == null)
		{
			Debug.LogError("Vehicle reference is empty in: " + GetType().Name + " " + gameObject.name, gameObject);
			return;
		}

		ValidateAxles();
	}

	private void Reset()
	{
		// Runs when the component is added or reset in the editor: it sets the default collider
		// layer name and takes this object's Rigidbody as the camera target.
		layerChanger.defaultLayer = "P_UserVehicle";
		cameraTarget = GetComponent<Rigidbody>();
	}
	public enum WhenToApply
	{
		Start,
		OnDemand
	}

	private void ValidateAxles()
	{
		// Both checks run, and an empty list logs only this error, since All returns true on an
		// empty list.
		if (axlesIntegrationList.Count == 0)
		{
			Debug.LogError("Axle list is empty. Please check: " + GetType().Name, gameObject);
		}

		if (!axlesIntegrationList.All(axle => axle.IsValid()))
		{
			Debug.LogError("There is some VPCollider empty in an axle. Please check: " + GetType().Name, gameObject);
		}
	}
}
