/*
 * Describes a vehicle's wheels as a list of axles, each holding either one unique wheel or a left
 * and right pair. ValidateDescriptor requires a non-empty list, every axle valid, and each axle
 * index equal to its list position, setting ValidateMsg on the first failure. OnValidate logs an
 * error when that check fails. GetAllTransformWheels flattens the axles into wheel transforms in
 * list order.
 */
using UnityEngine;
using System.Collections.Generic;

[DisallowMultipleComponent]
public class WheelsDescriptor : BaseVehicleDescriptor
{
    [System.Serializable]
    public class Axle : System.IComparable<Axle>
    {
        public int index;
        public WheelDescriptor uniqueWheel;
        public WheelDescriptor leftWheel;
        public WheelDescriptor rightWheel;

        public Axle()
        {
            index = 0;
            uniqueWheel = new WheelDescriptor();
            leftWheel = new WheelDescriptor();
            rightWheel = new WheelDescriptor();
        }

        /// <summary>
        /// Orders axles by index, so sorting puts lower indexes first, matching the positional
        /// check in ValidateDescriptor.
        /// </summary>
        public int CompareTo(Axle other)
        {
            return index.CompareTo(other.index);
        }

        public bool IsValid()
        {
            if (uniqueWheel.IsValid()) return true;
            // A pair passes only with two distinct wheel transforms; the unique wheel is checked
            // first, so a valid unique wheel passes even if the pair is incomplete.
            if (leftWheel.IsValid() && rightWheel.IsValid() && leftWheel.wheel != rightWheel.wheel) return true;
            return false;
        }
    }

    [System.Serializable]
    public class WheelDescriptor
    {
        public Transform suspension;
        public Transform caliper;
        [NotNull]
        public Transform wheel;

        public bool IsValid()
        {
            return wheel != null;
        }
    }

    public List<Axle> axles = new List<Axle>();

    public Transform[] GetAllTransformWheels()
    {
        List<Transform> wheels = new List<Transform>();
        foreach (var axle in axles)
        {
            // An axle contributes one transform if its unique wheel is set, otherwise two; e.g. a
            // unique front axle and a paired rear axle give three.
            if (axle.uniqueWheel.IsValid())
            {
                wheels.Add(axle.uniqueWheel.wheel);
                continue;
            }
            wheels.Add(axle.leftWheel.wheel);
            wheels.Add(axle.rightWheel.wheel);
        }

        return wheels.ToArray();
    }

    public override bool ValidateDescriptor()
    {
        int axlesNumber = axles.Count;
        if (axlesNumber == 0)
        {
            ValidateMsg = "Axle list is in Wheels descriptor is empty. Please fill";
            return false;
        }

        foreach (Axle axle in axles)
        {
            if(!axle.IsValid())
            {
                ValidateMsg = "Null or Duplicated wheel in axle: " + axle.index + ". Please check";
                return false;
            }
        }

        //Check if axles are ordered by index: [0, number of axles -1]
        for (int i = 0; i < axlesNumber; ++i)
        {
            // Example: indexes 0, 1, 1 fail at position 2, and indexes 1, 0 fail at position 0
            // even though both values are present.
            int axleIndex = axles[i].index;

            if (axleIndex != i)
            {
                ValidateMsg = "Axle index:" + axleIndex + " is incorrect. Maybe is duplicated. Index needs to be [0, Count of Axles - 1]";
                return false;
            }
        }

        return base.ValidateDescriptor();
    }

    private void OnValidate()
    {
        if (!ValidateDescriptor())
        {
            Debug.LogError("Wheels Descriptor error in: " + gameObject.name + " .Please check.", gameObject);
        }
    }
}
