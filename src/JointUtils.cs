/*
 * Couples a behind vehicle to a front vehicle through the behind vehicle's VPVehicleJoint
 * components. The constructor takes the behind vehicle's front anchor and the front vehicle's
 * behind anchor. It then picks the frontmost joint as the main joint and wraps every joint that
 * has a Rigidbody as an auxiliary one. Connect enables the joints and snaps the behind vehicle
 * onto the front anchor; Disconnect turns them off again.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VehiclePhysics;
using Component = UnityEngine.Component;

public class JointUtils
{
    /// <summary>
    /// Connect makes the body simulated before enabling the joint; Disconnect does the reverse and
    /// also clears the joint's local rotation.
    /// </summary>
    public class AuxiliarJoint
    {
        private VPVehicleJoint joint;
        private Rigidbody rb;
        
        public AuxiliarJoint(VPVehicleJoint joint, Rigidbody rb)
        {
            this.joint = joint;
            this.rb = rb;
        }

        public void Connect()
        {
            rb.isKinematic = false;
            joint.enabled = true;
        }

        public void Disconnect()
        {
            joint.enabled = false;
            rb.isKinematic = true;
            
            joint.transform.localRotation = Quaternion.identity;
        }
    }


    private VehicleBase frontVehicle;
    private VehicleBase behindVehicle;

    private Transform behindAnchor;
    private Transform frontAnchor;

    private VPVehicleJoint joint;
    /// <summary>
    /// This is a lazy iterator: each foreach reruns GetComponent and creates new AuxiliarJoint
    /// wrappers, and the main joint is included when it carries a Rigidbody.
    /// </summary>
    private IEnumerable<AuxiliarJoint> otherJoints;

    public static JointUtils Create(VehicleBase frontVehicle, VehicleBase behindVehicle)
    {
        return new JointUtils(frontVehicle, behindVehicle);
    }

    public JointUtils(VehicleBase frontVehicle, VehicleBase behindVehicle)
    {
        this.frontVehicle = frontVehicle;
        this.behindVehicle = behindVehicle;

        this.behindAnchor = GetFrontJointDescritor(behindVehicle).jointPosition;
        this.frontAnchor = GetBehindJointDescritor(frontVehicle).jointPosition;

        GetVehicleJoint(out joint, out otherJoints);
    }

    public void Connect()
    {
        foreach (AuxiliarJoint joint in otherJoints)
        {
            joint.Connect();
        }
        
        this.joint.otherAnchor = frontAnchor;
        this.joint.enabled = true;
        
        // Rotation comes first because turning the vehicle moves its anchor, so Reposition must
        // measure the gap afterwards.
        behindVehicle.transform.forward = frontVehicle.transform.forward;
        Reposition();
    }

    public void Reposition()
    {
        // For example, a front anchor at (0,0,5) and a behind anchor at (0,0,3) move the behind
        // vehicle by (0,0,2) in world space.
        Vector3 offset = frontAnchor.position - behindAnchor.position;

        behindVehicle.transform.Translate(offset, Space.World);
    }

    public void Disconnect()
    {
        this.joint.enabled = false;

        foreach (AuxiliarJoint joint in otherJoints)
        {
            joint.Disconnect();
        }
    }

    private void GetVehicleJoint(out VPVehicleJoint mainJoint, out IEnumerable<AuxiliarJoint> auxiliarJoints)
    {
        VPVehicleJoint[] joints = behindVehicle.GetComponentsInChildren<VPVehicleJoint>();
        System.Array.Sort(joints, Sort);
        
        // Needs at least one VPVehicleJoint under the behind vehicle, or this indexing throws.
        mainJoint = joints[0];
        auxiliarJoints = GetAuxiliarJoints(joints);
    }

    private IEnumerable<AuxiliarJoint> GetAuxiliarJoints(IEnumerable<VPVehicleJoint> joints)
    {
        foreach (VPVehicleJoint joint in joints)
        {
            Rigidbody rb = joint.GetComponent<Rigidbody>();
            if (rb != null)
            {
                yield return new AuxiliarJoint(joint, rb);
            }
        }
    }

    public void Dispose()
    {
        otherJoints = null;
    }

    /// <summary>
    /// Sorts by local z in the behind vehicle's frame, frontmost first.
    /// </summary>
    private int Sort(VPVehicleJoint a, VPVehicleJoint b)
    {
        Transform frame = behindVehicle.transform;
        // Comparing b to a gives descending z, so joints at local z 2 and -1.5 are ordered with
        // the one at 2 first.
        return frame.InverseTransformPoint(b.transform.position).z.CompareTo(frame.InverseTransformPoint(a.transform.position).z);
    }
    
    public static JointDescriptor GetFrontJointDescritor(Component component)
    {
        return GetJointDescriptor(component, JointDescriptor.Position.Front);
    }
    
    public static JointDescriptor GetBehindJointDescritor(Component component)
    {
        return GetJointDescriptor(component, JointDescriptor.Position.Behind);
    }

    private static JointDescriptor GetJointDescriptor(Component component, JointDescriptor.Position pos)
    {
        JointDescriptor[] descriptors = component.GetComponentsInChildren<JointDescriptor>(true);
        // A single descriptor is used whatever its pos; with several, First throws
        // InvalidOperationException if none matches, and it also throws when there are none at
        // all.
        if (descriptors.Length == 1)
        {
            return descriptors[0];
        }

        return descriptors.First(descriptor => descriptor.pos == pos);
    }
}
