/*
 * Writes the inspector test values onto the scene's vehicles every frame: ground grip, cargo
 * level, tire friction multiplier and, optionally, the anti-lock state. It also places a camera
 * look-at object between two targets. Because everything is rewritten in Update, inspector edits
 * take effect while running and overwrite values set elsewhere.
 */
using System;
using UnityEngine;
using VehiclePhysics;


public class BrakingTestSettings : MonoBehaviour
{
	public enum AbsSetting
	{
		ABSDisabled,
		ABSEnabled
	}

	[Range(0.0f, 1.0f)]
	public float cargo = 0.0f;
	[Space(5)]
	public bool configureABS = false;
	public AbsSetting absSetting = AbsSetting.ABSEnabled;


	[Header("Test Settings")]
	[Range(0.0f,1.0f)]
	public float grip = 1.0f;
	[Range(0.0f,1.0f)]
	public float friction = 1.0f;


	[Header("Test Elements")]
	public VPTireFrictionMultiplier[] frictionMultipliers;
	public VPSolidCargo[] solidCargos;
	public VPVehicleController[] ABSVehicles;
	[Space(5)]
	public VPGroundMaterialManager groundMaterials;
	public int groundMaterial;

	[Header("Camera Targets")]
	[Range(0.0f, 1.0f)]
	public float cameraPos = 0.5f;
	public Transform lookAtObject;
	public Transform targetA;
	public Transform targetB;


	void Update()
	{
		ConfigureTest();
		ConfigureCameraPos();

	}

	private void ConfigureTest()
	{
		if (groundMaterials != null)
		{
			// Only the material at index groundMaterial and the fallback get the grip; other
			// materials keep theirs, and an index out of range throws.
			groundMaterials.groundMaterials[groundMaterial].grip = grip;
			groundMaterials.fallback.grip = grip;
		}

		foreach (VPSolidCargo cargo in solidCargos)
		{
			// The loop variable shadows the field, so this.cargo is needed to read the slider
			// value.
			cargo.cargoLevel = this.cargo;
		}

		foreach (VPTireFrictionMultiplier t in frictionMultipliers)
		{
			t.frictionMultiplier = friction;
		}

		// With configureABS off, the anti-lock state of the vehicles is left as it is.
		if (configureABS)
		{
			foreach (VPVehicleController v in ABSVehicles)
			{
				v.antiLock.enabled = (absSetting == AbsSetting.ABSEnabled) ? true : false;
			}
		}

	}

	private void ConfigureCameraPos()
	{

		if (lookAtObject != null)
		{
			if (targetA != null && targetB != null)
			{
				// cameraPos 0 puts the object at targetA, 1 at targetB and 0.5 halfway between
				// them.
				lookAtObject.transform.position = Vector3.Lerp(targetA.position, targetB.position, cameraPos);
			}
			else
			{
				// With only one target set, the object snaps to that target and cameraPos is
				// ignored.
				if (targetA != null)
				{
					lookAtObject.transform.position = targetA.position;
				}
				if (targetB != null)
				{
					lookAtObject.transform.position = targetB.position;
				}
			}
		}

	}

}
