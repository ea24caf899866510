using UnityEngine;
using UnityEngine.Networking;
using Zenject;
using VehicleDynamics;
using TellaDor.Vehicles;

/// @brief This class manages the synchronized network attachment of graphic game objects to the vehicle.
/// @n Every client should call the RPC method every sendInterval seconds. Any client will receive this message and can place the received gameObject with the received 
/// network game object, which will mantain all kind of relationship based on the 3D object positioning.
public class AttachToVehicleGraphicSync : NetAuthorityBehaviour {

  //Injected by Zenject
  [Inject]
  private IVehicleService vehicleService;

  //Component pseudo references
  [SerializeField]
  private NetworkTransform netTransform;

  /// <summary>
  /// Invalid means no parent yet. It is filled from the main vehicle on the authority side and
  /// holds the last parent applied on receivers.
  /// </summary>
  private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

  /** This public variable determines the relationship between this script and NetworkTransform component script
   * @n If keepOn variable is true, this script will not disable NetworkTransform script component, but will make it standby, so the receivers end will change to this behaviour
   * To this using sendInterval, already mantained by H.L.API and update for UNET. If it is false, if will disable NetworkTransform script.
   */
  public bool keepOn;

  protected override void NetStart() {
    base.NetStart();

    NetworkTransform transformSync = GetComponent<NetworkTransform>();

    // With keepOn false, NetworkTransform is switched off and its send interval set to zero, so
    // only the parent RPC moves the object. It is enabled again when the parent becomes Invalid.
    if (!keepOn) {
      transformSync.enabled = false;
      transformSync.sendInterval = 0;
    }

    StartCoroutine(KeepOriented());
  }

  protected override void NetUpdate() {

    // Nothing is sent until the main vehicle exists and reports ready, so no message ever carries
    // a vehicle that is half built.
    if (ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady) return;

    // The vehicle's netId is looked up once and cached. After that the same id is sent again on
    // every NetUpdate.
    if (lastId == NetworkInstanceId.Invalid) {
      lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
    }

    // The id is resent each update rather than once, so clients that join late still receive the
    // parent.
    CmdSendParent(lastId);
  }

  [Command(channel = 5)]
  private void CmdSendParent(NetworkInstanceId id) {
    RpcReceiveParent(id);
  }

  [ClientRpc(channel = 5)]
  private void RpcReceiveParent(NetworkInstanceId id) {

    // The authority already parents itself locally, so it ignores its own echo.
    if (hasAuthority) return;
    
    SetParentship(id);
  }

  private void SetParentship(NetworkInstanceId id) {

    // Repeats of the same id are dropped, so the transform is only reset when the parent changes.
    if (id == lastId) return;

    // A parent that is not spawned here yet is skipped, so a later resend can still attach it.
    if (id != NetworkInstanceId.Invalid && ObjectUtil.IsNull(ClientScene.FindLocalObject(id))) return;

    lastId = id;

    if (lastId == NetworkInstanceId.Invalid) {

      transform.parent = null;

      //restore netTransform
      netTransform.enabled = true;

      return;
    }

    GameObject parent = ClientScene.FindLocalObject(lastId);

    transform.parent = parent.transform;
    
    // The object is snapped onto the parent's origin, since it carries no offset of its own.
    SetToIdentity();
  }

  //perform this check if the game object is not vehicle related (some sound 3D)
  private System.Collections.IEnumerator KeepOriented() {
    
    WaitForSeconds wait = new WaitForSeconds(60);
    
    while (true) {
      
      // The loop stops on the authority and only corrects copies on remote clients.
      if (hasAuthority) yield break; //performs only for non client related objects
      		
      // An unparented object waits one extra 60 s period and then still runs SetToIdentity on its
      // world transform.
      if (ObjectUtil.IsNull(transform.parent)) yield return wait;
      
      SetToIdentity(); 
      
      yield return wait;
    }
  }
  
  private void SetToIdentity() {
    
    // Small drift is tolerated: up to 1 unit of position and 5 degrees of rotation. A local
    // position of (0.6, 0.6, 0.6) is about 1.04 away, so it is reset.
    if (Vector3.Distance(transform.localPosition, Vector3.zero) > 1) {
    
      transform.localPosition = Vector3.zero;
    }
    
    if (Quaternion.Angle(transform.localRotation, Quaternion.identity) > 5) {
    
      transform.localRotation = Quaternion.identity;
    }  
  }

  protected override bool ShouldAddBehaviour() {
    // The behaviour goes only on external cameras and on objects with dust, salt spreader or
    // windshield components.
    return name.Contains("ExtCam") || ObjectUtil.IsNotNull(GetComponent<TellaDor.Services.EnvironmentService.DustCloudEnvironment>()) || ObjectUtil.IsNotNull(GetComponent<SaltSpreaderHandler>()) || ObjectUtil.IsNotNull(GetComponent<WindshieldManager>());
  }
  
  protected override void AddBehaviourToGameObject() {
    netTransform = GetComponent<NetworkTransform>();
    
  }
  
  protected override void DefaultConfiguration() {
    
    // One send per second is enough, because the message only says which object is the parent.
    sendRate = 1;
  }
}
