/*
 * Shoves the user's vehicle around while it is near this object. When a collider on layer
 * P_UserVehicle enters the trigger, the script caches that vehicle's transform and parent
 * Rigidbody and turns the effect on. FixedUpdate then adds a random sideways impulse each physics
 * step until the vehicle is tornadoRadius or more away. Leaving the trigger also turns the effect
 * off.
 */
using UnityEngine;

public class WhirlpoolArea : MonoBehaviour
{
    private Transform player;
    private Rigidbody rb;
    public float minWindForce = 1.0f;
    public float maxWindForce = 10.0f;
    private bool isAffectingRigidBody = false;
    /// <summary>
    /// Taken from the BoxCollider's local size.x, ignoring scale. Without a BoxCollider it stays 0,
    /// so FixedUpdate turns the effect off at once.
    /// </summary>
    private float tornadoRadius;

    // Start is called before the first frame update
    void Start()
    {
        BoxCollider areaCollider = GetComponent<BoxCollider>();
        if (areaCollider != null)
            tornadoRadius = areaCollider.size.x;
    }

    void FixedUpdate()
    {
        if (isAffectingRigidBody)
        {
            if (Vector3.Distance(player.position, gameObject.transform.position) < tornadoRadius)
            {
                // With the defaults this is 100 to 1000. Because X and Z each lie in -1 to 1, the
                // impulse can be up to about 1.41 times as long.
                float ran = Random.Range(minWindForce, maxWindForce) * 100.0f;

                Vector3 windDirect = new Vector3(Random.Range(-1.0f, 1.0f), 0.0f, Random.Range(-1.0f, 1.0f));

                rb.AddForce(windDirect * ran, ForceMode.Impulse);
            }
            else
                isAffectingRigidBody = false;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle"))
        {
            if (rb == null)
            {
                player = other.gameObject.transform;

                rb = other.GetComponentInParent<Rigidbody>();
            }
            
            isAffectingRigidBody = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("P_UserVehicle"))
        {
            if (rb == null)
                rb = other.GetComponentInParent<Rigidbody>();

            if (other.transform == player)
                isAffectingRigidBody = false;
        }
    }
}
