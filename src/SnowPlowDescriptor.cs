/*
 * Describes a snow plow: per-blade object sets, animated blade parts grouped by motion, a surface
 * cast point and an extra camera. Validation stops at the first missing piece. It checks, in
 * order, for an empty plow list, then a plow lacking cleaners, particle system or either collider,
 * then an empty left-rotate or lift list, then a missing cast position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[DisallowMultipleComponent]
public class SnowPlowDescriptor : BaseVehicleDescriptor
{

    public SnowplowContainer snowplowContainer = new SnowplowContainer();

    public Transform surfaceCastPosition;
    public List<SnowPlowObjects> snowPlowObjects = new List<SnowPlowObjects>();
    public GameObject _additionalCamera;

    public override bool ValidateDescriptor()
    {
        if (ObjectUtil.IsNull(snowPlowObjects) || !snowPlowObjects.Any())
        {
            ValidateMsg = "SnowPlows list in SnowPlows descriptor is empty. Please fill";
            return false;
        }
        foreach (var item in snowPlowObjects)
        {
            // _bones is not among the required fields.
            if (ObjectUtil.IsNull(item._cleaners) || ObjectUtil.IsNull(item._particleSystem) || ObjectUtil.IsNull(item._floatingModeCollider) || ObjectUtil.IsNull(item._normalModeCollider))
            {
                ValidateMsg = "SnowPlow Objects in SnowPlows descriptor are empty. Please fill";
                return false;
            }
        }
        // RotateRightBladeContainer is not checked here, so it may be empty.
        if (ObjectUtil.IsNull(snowplowContainer.RotateLeftBladeContainer) || !snowplowContainer.RotateLeftBladeContainer.Any()
            || ObjectUtil.IsNull(snowplowContainer.LiftBladeContainer) || !snowplowContainer.LiftBladeContainer.Any())
        {
            ValidateMsg = "There is no blades attached to Snowplow Containe Descriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(surfaceCastPosition))
        {
            ValidateMsg = "There is no surfere cast position attached to Snowplow Descriptor. Please fill";
            return false;
        }
        if (ObjectUtil.IsNull(_additionalCamera))
        {
            // This only records a message and does not return, so the outcome comes from the base
            // validation.
            ValidateMsg = "There is no additional Camera attached to Snowplow Descriptor. Please fill";
        }
        return base.ValidateDescriptor();
    }

    void OnValidate()
    {
        // The failure is logged with the GameObject as context, so clicking the log entry selects
        // it.
        if (!ValidateDescriptor())
        {
            Debug.LogError("SnowPlow Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }

    [Serializable]
    public class SnowPlowObjects
    {
        public Transform _bones;
        public GameObject _cleaners;
        public BladeParticleSystem _particleSystem;
        public GameObject _floatingModeCollider;
        public GameObject _normalModeCollider;

    }

    [Serializable]
    public class SnowplowContainer
    {
        public List<AnimComponent> RotateLeftBladeContainer;
        public List<AnimComponent> RotateRightBladeContainer;
        public List<AnimComponent> LiftBladeContainer;
    }

    /// <summary>
    /// One animated part: the target object, an inversion flag and two rotation values.
    /// </summary>
    [Serializable]
    public class AnimComponent
    {
        public GameObject Component = null;
        public bool Invert = false;
        public float RotationA = 0;
        public float RotationB = 0;
    }
}
