/*
 * Moves three hinge joints from key pairs. Start builds up, down and stop motors from velocity
 * with force 100 and enables the motors; velocity is read only there. Each frame a held key
 * assigns the up or down motor, and releasing a key assigns the stop motor.
 */
using UnityEngine;

public class deformableTerrains_test_scene_rb_hingeMover : MonoBehaviour {

	public KeyCode brazo1Up = KeyCode.O;
	public KeyCode brazo1Down = KeyCode.L;
	public KeyCode brazo2Up = KeyCode.I;
	public KeyCode brazo2Down = KeyCode.K;
	public KeyCode brazo3Up = KeyCode.U;
	public KeyCode brazo3Down = KeyCode.J;

	public HingeJoint joint1;
	public HingeJoint joint2;
	public HingeJoint joint3;

	public float velocity = 1;
	private JointMotor jointMotorUp;
	private JointMotor jointMotorDown;
	private JointMotor stopJointMotor;

	// Use this for initialization
	void Start () {

		jointMotorUp = new JointMotor();
		jointMotorUp.targetVelocity = velocity;
		jointMotorUp.force = 100;

		jointMotorDown = new JointMotor();
		jointMotorDown.targetVelocity = -velocity;
		jointMotorDown.force = 100;

		stopJointMotor = new JointMotor();
		stopJointMotor.targetVelocity = 0;
		stopJointMotor.force = 100;

		joint1.useMotor = true;
		joint2.useMotor = true;
		joint3.useMotor = true;
	
	}
	
	// Update is called once per frame
	void Update () {

		// The else-if chain changes one joint per frame: holding both the joint1 and joint2 up
		// keys gives only joint1 a motor, following the listed order.
		if(Input.GetKey(brazo1Up)){

			joint1.motor = jointMotorUp;
		}
		else if(Input.GetKey(brazo1Down)){

			joint1.motor = jointMotorDown;
		}

		else if(Input.GetKey(brazo2Up)){

			joint2.motor = jointMotorUp;
		}
		else if(Input.GetKey(brazo2Down)){

			joint2.motor = jointMotorDown;
		}
		else if(Input.GetKey(brazo3Up)){

			joint3.motor = jointMotorUp;
		}
		else if(Input.GetKey(brazo3Down)){

			joint3.motor = jointMotorDown;
		}

		// Releases follow the same order, so if two keys come up in one frame, only the first
		// listed joint gets the stop motor and the other keeps its motor.
		if (Input.GetKeyUp(brazo1Up))
		{

			joint1.motor = stopJointMotor;
		}
		else if (Input.GetKeyUp(brazo1Down))
		{

			joint1.motor = stopJointMotor;
		}

		else if (Input.GetKeyUp(brazo2Up))
		{

			joint2.motor = stopJointMotor;
		}
		else if (Input.GetKeyUp(brazo2Down))
		{

			joint2.motor = stopJointMotor;
		}
		else if (Input.GetKeyUp(brazo3Up))
		{

			joint3.motor = stopJointMotor;
		}
		else if (Input.GetKeyUp(brazo3Down))
		{

			joint3.motor = stopJointMotor;
		}

	}

}
