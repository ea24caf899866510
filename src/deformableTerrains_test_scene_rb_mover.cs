/*
 * While a key is held, sets the Rigidbody's velocity to one unit along one axis. Right, left, up,
 * down and Space are checked in that order, and the first key held wins.
 */
using UnityEngine;

public class deformableTerrains_test_scene_rb_mover : MonoBehaviour
{
	private Rigidbody rb;

	void Start()
	{
		rb = GetComponent<Rigidbody>();
	}	
	
	void Update ()
	{
		// With no key held, the velocity is left unchanged, so the body keeps moving.
		if(!Input.anyKey)
			return;
		
		if(Input.GetKey(KeyCode.RightArrow))
			rb.velocity = Vector3.right;
		else if(Input.GetKey(KeyCode.LeftArrow))
			rb.velocity = Vector3.left;
		else if(Input.GetKey(KeyCode.UpArrow))
			rb.velocity = Vector3.forward;
		else if(Input.GetKey(KeyCode.DownArrow))
			rb.velocity = Vector3.back;
		else if(Input.GetKey(KeyCode.Space))
			rb.velocity = Vector3.up;
	}
}
