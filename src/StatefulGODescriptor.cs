/*
 * Captures an object's starting state in Awake and puts it back on Respawn. An object with its own
 * Rigidbody is treated as a single body and its world pose is stored. Otherwise each direct
 * child's local pose, Rigidbody and FixedJoint settings are stored in goStates at that child's
 * index, and Respawn applies state i to child i.
 */
using UnityEngine;

public class StatefulGODescriptor : MonoBehaviour
{
    /// <summary>
    /// Snapshot of one body: position and rotarion are world values in the single-body case and
    /// local values for children.
    /// </summary>
    private struct GOState
    {
        public Vector3 position;
        public Quaternion rotarion;
        public bool hasJoint;
        public Rigidbody connectedBody;
        public Rigidbody ownRigidbody;
        public float breakforce;
        public bool composedGO;
    }

    GOState[] goStates;
    /// <summary>
    /// The root's world pose, restored first on every Respawn in both cases.
    /// </summary>
    private Vector3 m_initialPosition;
    private Quaternion m_initialRotation;
    // Use this for initialization
    void Awake()
    {
        m_initialPosition = transform.position;
        m_initialRotation = transform.rotation;
        var rigidBody = GetComponent<Rigidbody>();
        if (rigidBody != null)
        {
            goStates = new GOState[1];
            goStates[0] = new GOState
            {
                ownRigidbody = rigidBody,
                composedGO = false,
                position = m_initialPosition,
                rotarion = m_initialRotation,
            };
        }else
        {
            // One entry per direct child only; grandchildren are not recorded.
            goStates = new GOState[transform.childCount];
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                var childGOState = new GOState
                {
                    ownRigidbody = child.GetComponent<Rigidbody>(),
                    position = child.localPosition,
                    rotarion = child.localRotation
                };
                // Only a FixedJoint is recorded, with its connected body and break force, so the
                // joint can be rebuilt later.
                var fixedJoint = child.GetComponent<FixedJoint>();
                if (fixedJoint != null)
                {
                    childGOState.hasJoint = true;
                    childGOState.connectedBody = fixedJoint.connectedBody;
                    childGOState.breakforce = fixedJoint.breakForce;
                }
                goStates[i] = childGOState;
            }
        }
    }

    private void OnDestroy()
    {
        goStates = null;
    }

    public void Respawn()
    {
        transform.position = m_initialPosition;
        transform.rotation = m_initialRotation;
        var rigidBody = GetComponent<Rigidbody>();
        if (rigidBody != null)
        {
            // The object is deactivated and made kinematic while its pose is rewritten. Velocity
            // is then zeroed and the body put to sleep before physics is re-enabled, so it
            // restarts at rest.
            gameObject.SetActive(false);
            rigidBody.isKinematic = true;
            var childGOState = goStates[0];
            // The saved value here is a world pose and is written back as a world pose.
            transform.position = childGOState.position;
            transform.rotation = childGOState.rotarion;
            rigidBody.velocity = Vector3.zero;
            rigidBody.Sleep();
            rigidBody.isKinematic = false;
            gameObject.SetActive(true);
        }
        else
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                var child = transform.GetChild(i);
                // Relies on the children keeping the count and order they had in Awake; a child
                // index beyond goStates throws IndexOutOfRangeException.
                var childGOState = goStates[i];
                child.gameObject.SetActive(false);
                var childRigidBody = child.GetComponent<Rigidbody>();
                // A child without a Rigidbody only has its pose and joint restored.
                if (childRigidBody != null) childRigidBody.isKinematic = true;
                child.localPosition = childGOState.position;
                child.localRotation = childGOState.rotarion;
                if (childGOState.hasJoint)
                {
                    var fixedJoint = child.gameObject.GetComponent<FixedJoint>();
                    // Unity destroys a FixedJoint when its break force is exceeded, so a missing
                    // joint is added back with the stored settings.
                    if (fixedJoint == null) fixedJoint = child.gameObject.AddComponent<FixedJoint>();
                    fixedJoint.connectedBody = childGOState.connectedBody;
                    fixedJoint.breakForce = childGOState.breakforce;
                }
                if (childRigidBody != null)
                {
                    childRigidBody.velocity = Vector3.zero;
                    childRigidBody.Sleep();
                    childRigidBody.isKinematic = false;
                }
                child.gameObject.SetActive(true);
            }
        }
    }
}
