/*
 * Sends motor grader controls to the vehicle physics data bus and reads grader state back. Each
 * Set*Input method converts its float with Float2ODBII at a scale of 10000 and writes it to a
 * fixed slot of the Custom channel. The normalized properties place each joint's angle or position
 * within that joint's own minimum and maximum on a 0..1 scale. The rotation properties read
 * world-space transforms from MotorGraderVisualElements. SetVehiclePhysics must run first, because
 * every member uses the cached vehicle and components.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class Motograder : IMotograder, IVehiclePhysicsReliant
    {
        private MotorGraderControl _motorGraderControl;
        private MotorGraderVisualElements _motorGraderVisualElements;
        private VehiclePhysics.VehicleBase _vehicle;
        public void SetVehiclePhysics(VehiclePhysics.VehicleBase vehiclebase)
        {
            this._vehicle = vehiclebase;
            // GetComponent returns null if a component is missing, and the later getters would
            // then throw.
            this._motorGraderControl = _vehicle.GetComponent<MotorGraderControl>();
            this._motorGraderVisualElements = _vehicle.GetComponent<MotorGraderVisualElements>();
        }

        public void SetArticulationInput(float input)
        {
            // The slots are fixed: 0 articulation, 1 autocenter, 2 front lean, 3 left lift, 5
            // right lift, 7 drawbar shift, 8 circle rotation, 9 moldboard tip, 10 moldboard side
            // shift. Each must match the slot read on the physics side.
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 0, val);
   
        }

        public void SetArticulationAutoCenterInput(bool autocenter)
        {
            // The boolean is stored as 1 or 0 rather than scaled.
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 1, autocenter? 1 : 0);
        }

        public void SetFrontWheelsLeanInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 2, val);
            
        }

        public void SetLeftLiftCylinderInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 3, val);
          
        }

        public void SetRightLiftCylinderInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 5, val);
        
        }

        public void SetDrawbarShiftInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 7, val);
          
        }

        public void SetCircleRotationInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 8, val);
            
        }

        public void SetMoldboardTipInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 9, val);
          
        }

        public void SetMoldboardSideShiftInput(float input)
        {
            int val = Utils.Float2ODBII(input, 10000f);
            _vehicle.data.Set(VehiclePhysics.Channel.Custom, 10, val);
        }

        public float ArticulationNormalizedPosition
        {
            get
            {
                // The angle is placed within the articulation's own minAngle..maxAngle range and
                // expressed on 0..1.
                return MathUtils.Scale(_motorGraderControl.articulation.angle,
                    _motorGraderControl.articulation.minAngle,
                     _motorGraderControl.articulation.maxAngle,
                     0, 1);
            }
        }

        public float DrawbarShiftNormalizedPosition
        {
            get
            {
                return MathUtils.Scale(_motorGraderControl.drawbarShift.position,
                     _motorGraderControl.drawbarShift.minPosition,
                    _motorGraderControl.drawbarShift.maxPosition,
                      0, 1);

            }
        }


        public float CircleNormalizedPosition
        {
            get
            {
                return MathUtils.Scale(_motorGraderControl.circleRotation.angle,
                    _motorGraderControl.circleRotation.minAngle,
                     _motorGraderControl.circleRotation.maxAngle,
                     0, 1);
            }
        }


        public float MolboardTipNormalizedPosition
        {
            get
            {
                return MathUtils.Scale(_motorGraderControl.moldboardTip.angle,
                    _motorGraderControl.moldboardTip.minAngle,
                     _motorGraderControl.moldboardTip.maxAngle,
                     0, 1);
            }
        }

     
        public float MoldboardSideShiftNormalizedPosition
        {
            get
            {
                return MathUtils.Scale(_motorGraderControl.moldboardSideShift.position,
                    _motorGraderControl.moldboardSideShift.minPosition,
                    _motorGraderControl.moldboardSideShift.maxPosition,
                    0, 1);
            }
        }
     

        public float SteerNormalizedPosition
        {
            get
            {
                // Steer is read from the Input channel, not Custom, and converted back with the
                // same 10000 scale used for writing.
                return Utils.ODBII2Float(_vehicle.data.Get(VehiclePhysics.Channel.Input, VehiclePhysics.InputData.Steer), 10000f); 
            }
        }

        public Quaternion ArticulationBaseRotation
        {
            get
            {
                // Transform.rotation is world-space, so these values already include the vehicle's
                // own orientation.
                return _motorGraderVisualElements.articulationBase.rotation;
            }
        }
         
        public Quaternion FrontChassisBaseRotation
        {
            get
            {
                return _motorGraderVisualElements.frontChassisBase.rotation;
            }
        }

        public Quaternion FrontLeftWheelRotation
        {
            get
            {
                return _motorGraderVisualElements.frontWheelLeftBase.rotation;
            }
        }

        public Quaternion FrontRightWheelRotation
        {
            get
            {
                return _motorGraderVisualElements.frontWheelRightBase.rotation;
            }
        }

        public Quaternion BodyWheelsLeftBaseRotation
        {
            get
            {
                return _motorGraderVisualElements.bodyWheelsLeftBase.rotation;
            }
        }

        public Quaternion BodyWheelsRightBaseRotation
        {
            get
            {
                return _motorGraderVisualElements.bodyWheelsRightBase.rotation;
            }
        }

        public Quaternion CircleBaseRotation
        {
            get
            {
                return _motorGraderVisualElements.circleBase.rotation;
            }
        }

        public Quaternion StructureBaseRotation
        {
            get
            {
                return _motorGraderVisualElements.structureBase.rotation;
            }
        }

        public Transform BucketCenterCylinder
        {
            get
            {
                // Both transforms come from the drawbar shift joint: this one is its otherAnchor,
                // and the next is the joint's own transform.
                return _motorGraderControl.drawbarShift.joint.otherAnchor;
            }
        }

        public Transform BucketCenterPiston
        {
            get
            {
                return _motorGraderControl.drawbarShift.joint.transform;
            }
        }

        public Quaternion MoldboardTipRotation
        {
            get
            {
                return _motorGraderVisualElements.moldboardBase.rotation;
            }
        }

        public Vector3 MoldboardSideShiftPosition
        {
            get
            {
                // The world-space position of the moldboard base is returned, not a normalized
                // value.
                return _motorGraderVisualElements.moldboardBase.position;
            }
        }

        public bool InputsBlocked
        {
            get;set;
        }
    }
}
