using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using Zenject;
using VehicleDynamics;
using VehicleDynamics.Descriptors;

/// @brief This class manages the synchronized network attachment of all particle system game objects to the vehicle.
/// @n Every client should call the RPC method every sendInterval seconds. Any client will receive this message and can place the received gameObject with the received 
/// network game object, which will mantain all kind of relationship based on the 3D object positioning.
/// Special GameObjects require special overrides for this behavior. If it is a Dust particle, it will place on particlePivot, OverHeat particle will put the same effect in
/// smokePosition.
/// The rest of the attachment will put depending on the objects that matches.
public class AttachToVehicleGraphicUnsync : NetAuthorityBehaviour {

  //Injects be Zenject
  [Inject]
  private IVehicleService vehicleService;

  //Public variable setters from the Editor
  public bool keepOn;

  /// <summary>
  /// Holds the last parent netId that was applied. Invalid means the object is not attached.
  /// </summary>
  private NetworkInstanceId lastId = NetworkInstanceId.Invalid;

  protected override void NetStart() {
    base.NetStart();
    // Unlike the Sync variant, keepOn here only decides whether the orientation loop runs.
    if (!keepOn) return;

    StartCoroutine(KeepOriented());
  }

  protected override void NetUpdate() {

    if (ObjectUtil.IsNull(vehicleService.MainVehicle) || !vehicleService.MainVehicle.IsReady) return;

    if (lastId == NetworkInstanceId.Invalid) {
      lastId = vehicleService.MainVehicle.Model3D.GetComponent<NetworkIdentity>().netId;
    }

    CmdSendParent(lastId);
  }

  [Command(channel = 5)]
  private void CmdSendParent(NetworkInstanceId id) {
    RpcReceiveParent(id);
  }

  [ClientRpc(channel = 5)]
  private void RpcReceiveParent(NetworkInstanceId id) {
    if (hasAuthority) return;
    SetParentship(id);
  }

  private void SetParentship(NetworkInstanceId id) {

    // A repeated id changes nothing, so the per-update resend does not reset the local offsets
    // every time.
    if (id == lastId) return;

    lastId = id;

    if (lastId == NetworkInstanceId.Invalid) {
      transform.parent = null;
      return;
    }

    GameObject parent = ClientScene.FindLocalObject(lastId);

    // The parent may not be spawned locally yet; forget the id so the next resend retries.
    if (ObjectUtil.IsNull(parent)) {
      lastId = NetworkInstanceId.Invalid;
      return;
    }

    // Overheat smoke sits at the descriptor's smokePosition, but only when both the parent
    // descriptor and this object's tag match.
    if(ObjectUtil.IsNotNull(parent.GetComponent<OverHeatSmokeDescriptor>()) && GetComponent<MultiTag>().Tags.Contains(Tags.OverheatSmokeParticle)) {
      SetParent(parent, parent.GetComponent<OverHeatSmokeDescriptor>().smokePosition);
      return;
    }

    // Dust is attached to the descriptor's particlePivot child with a zero offset, not to the
    // vehicle root.
    if(ObjectUtil.IsNotNull(parent.GetComponent<DustParticleDescriptor>()) && GetComponent<MultiTag>().Tags.Contains(Tags.DustParticle)) {
      Vector3 localPosition = Vector3.zero;

      GameObject particle = parent.GetComponent<DustParticleDescriptor>().particlePivot.gameObject;

      SetParent(particle, localPosition);
      return;
    }

    SetParent(parent);
  }

  private void SetParent(GameObject localObject) {
    // Attaches and then resets the local transform, so the object takes the parent's pose exactly.
    transform.SetParent(localObject.transform);
    TransformUtils.ResetLocalTransform(transform);
  }

  private void SetParent(GameObject localObject, Vector3 position) {
    transform.parent = localObject.transform;
    transform.localPosition = position;
    transform.localRotation = Quaternion.identity;
  }

  //perform this check if the game object is not vehicle related (some sound 3D)
  private System.Collections.IEnumerator KeepOriented() {

    WaitForSeconds wait = new WaitForSeconds(60);

    while (true) {

      if (hasAuthority) yield break; //performs only for non client related objects

      if (ObjectUtil.IsNull(transform.parent)) yield return wait;

      SetToIdentity();

      yield return wait;
    }
  }

  private void SetToIdentity() {
    if (Vector3.Distance(transform.localPosition, Vector3.zero) > 1) {

      transform.localPosition = Vector3.zero;
    }

    if (Quaternion.Angle(transform.localRotation, Quaternion.identity) > 5) {

      transform.localRotation = Quaternion.identity;
    }
  }

  protected override bool ShouldAddBehaviour() {

    // Objects without a MultiTag are never given this behaviour.
    if (ObjectUtil.IsNull(GetComponent<MultiTag>())) return false;

    return GetComponent<MultiTag>().Tags.Contains(Tags.SetParentSync);
  }

  protected override void AddBehaviourToGameObject() {

    // Any NetworkTransform is destroyed at setup, so position comes only from parenting and never
    // from transform sync.
    NetworkTransform netTransform = GetComponent<NetworkTransform>();

    if (ObjectUtil.IsNotNull(netTransform)) {
      DestroyImmediate(netTransform, true);
    }
  }

  protected override void DefaultConfiguration() {

    sendRate = 1;
  }
}
