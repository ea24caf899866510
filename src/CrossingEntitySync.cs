/*
 * Relays a single stop of a crossing entity's movement from the authority client through the
 * server to the other clients.
 */
using UnityEngine;
using UnityEngine.Networking;

public class CrossingEntitySync : NetAuthorityBehaviour {
  
  //Component references
  [SerializeField]
  private CrossingEntityMovement crossingEntityMovement;
  
  
  private bool stop;

  protected override void NetUpdate() {

    // The flag latches after the first send and is never reset, so the command goes out once.
    if(!stop && crossingEntityMovement.Stop) {

      CmdStop();
      stop = true;
    }
    
  }

  [Command(channel = 3)]
  private void CmdStop() {
    RpcStop();
  }

  [ClientRpc(channel = 3)]
  private void RpcStop() {
    
    // Clients whose movement has already stopped are skipped.
    if(hasAuthority || crossingEntityMovement.Stop) return;

    crossingEntityMovement.StopAnimation();
  }

  protected override bool ShouldAddBehaviour() {
    return ObjectUtil.IsNotNull(GetComponent<CrossingEntityMovement>());
  }

  protected override void AddBehaviourToGameObject() {
    crossingEntityMovement = GetComponent<CrossingEntityMovement>();
  }

  protected override void DefaultConfiguration() {
    sendRate = 3;
  }
}
