/*
 * Streams a pedestrian's Speed, AngularSpeed and Direction animator floats from the authority to
 * the other clients. On the sender, each NetUpdate reads them from the nearest Animator on an
 * ancestor and sends them through a command that the server relays as a client RPC. Receivers
 * write them to an Animator on their own object instead. Both sides cache the animator in one
 * field and enable it with warnings off when it is first found.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PedestrianAnimationSync : NetAuthorityBehaviour
{
    private Animator animator;

    private int speedId;
    private int angularSpeedId;
    private int directionId;

    protected override void NetStart()
    {
        // Hashed once so every Get and Set uses the integer id rather than the string.
        speedId = Animator.StringToHash("Speed");
        angularSpeedId = Animator.StringToHash("AngularSpeed");
        directionId = Animator.StringToHash("Direction");
    }

    protected override void NetUpdate()
    {
        GetParentAnimator();
        if (ObjectUtil.IsNull(animator))
        {
            return;
        }

        // Sent every NetUpdate, with no check for changed values.
        CmdBroadcastAnimationParameters(animator.GetFloat(speedId), animator.GetFloat(angularSpeedId), animator.GetFloat(directionId));
    }

    [Command(channel = 3)]
    private void CmdBroadcastAnimationParameters(float speed, float angularSpeed, float direction)
    {
        RpcSetAnimationParameters(speed, angularSpeed, direction);
    }

    [ClientRpc(channel = 3)]
    private void RpcSetAnimationParameters(float speed, float angularSpeed, float direction)
    {
        // The authority's own animator is the source of these values.
        if (hasAuthority)
        {
            return;
        }

        GetLocalAnimator();
        if (ObjectUtil.IsNull(animator))
        {
            return;
        }

		animator.SetFloat(speedId, speed);
		animator.SetFloat(angularSpeedId, angularSpeed);
		animator.SetFloat(directionId, direction);
    }

    private void GetLocalAnimator()
    {
        if (ObjectUtil.IsNull(animator))
        {
            animator = GetComponent<Animator>();
            InitAnimator();
        }
    }

    private void GetParentAnimator()
    {
        if (ObjectUtil.IsNotNull(animator))
        {
            return;
        }

        Animator aux;
        Transform current = transform;

        // The search starts at the parent, not this object. For example, self, then a parent
        // without an Animator, then a grandparent with one, which gets cached. Reaching the root
        // leaves the field null, so the next NetUpdate searches again.
        do
        {
            if (ObjectUtil.IsNull(current.parent))
            {
                return;
            }

            current = current.parent;
            aux = current.GetComponent<Animator>();
        } while (ObjectUtil.IsNull(aux));

        animator = aux;
        InitAnimator();
    }

    private void InitAnimator()
    {
        if (ObjectUtil.IsNull(animator))
        {
            return;
        }

        animator.enabled = true;
        animator.logWarnings = false;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Picks objects by name: "Pedestrian_01" qualifies, while "PedestrianCrossing" does not.
        return name.Contains("Pedestrian") && !name.Contains("Crossing");
    }

    protected override void AddBehaviourToGameObject()
    {
     
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 3;        
    }
}
