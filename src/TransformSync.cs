/*
 * Replicates the pose of a list of transforms from the authority owner to the other clients, and
 * replays it there with delayed interpolation. The owner sends each transform through a Command
 * that a ClientRpc relays into tempPackages. A finish-stream call then copies those slots with a
 * timestamp onto timeLine. On non-authority instances, Update advances SyncTime and blends between
 * fromPackage and toPackage, and ChangePackage moves on to newer snapshots. Slot 0 is handled in
 * world space and the other slots in local space, while a respawn skips the timeline and places
 * slot 0 directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using UnityEngine;
using UnityEngine.Networking;

public class TransformSync : NetAuthorityBehaviour
{
    /// <summary>
    /// An entry's position in this list is the index sent with each transform update; entry 0 is
    /// read and written in world space, the others in local space.
    /// </summary>
    [SerializeField] public List<SyncableTransfrom> transformsToSync = new List<SyncableTransfrom>();

    /// <summary>
    /// Holds one slot per synced transform, sized in NetStart; incoming RPCs overwrite the slots in
    /// place until a finish-stream call copies them into a snapshot.
    /// </summary>
    protected List<TransformPackage> tempPackages = new List<TransformPackage>();
    /// <summary>
    /// Because this is a stack, Pop returns the newest snapshot first.
    /// </summary>
    protected Stack<InterpolationPackage> timeLine = new Stack<InterpolationPackage>();
    protected InterpolationPackage fromPackage, toPackage;

    /// <summary>
    /// Playback lag in seconds: StartInterpolation and the MaxDelay catch-up set SyncTime this far
    /// before fromPackage's timestamp.
    /// </summary>
    protected float delay = 0.33f;
    protected float deltaSyncTime;
    protected const float MaxDistance = 40f;
    protected const float MaxDelay = 0.5f;
    private float time = 0;
    protected bool interpolating;
    protected bool initialized;
    /// <summary>
    /// Stays false until the first finish-stream RPC after initialization; until then transform
    /// RPCs are dropped, and that first finish call only sets this flag.
    /// </summary>
    protected bool newPackage;
    /// <summary>
    /// Set by RpcReceiveRespawn and cleared once Update has applied the respawn pose.
    /// </summary>
    public bool isRespawning;

    protected Vector3 respawnPos;
    protected Quaternion respawnRot;

    public float SyncTime
    {
        get;
        set;
    }
    public int PackageCount => timeLine.Count;

    [Serializable]
    public class SyncableTransfrom
    {
        public bool syncRotation;
        public Transform transform;
        public SyncableTransfrom(Transform transform, bool syncRotation)
        {
            this.syncRotation = syncRotation;
            this.transform = transform;
        }
    }
    [Serializable]
    public struct TransformPackage
    {
        [SerializeField]
        public int Index
        {
            get;
            set;
        }

        [SerializeField]
        public Vector3 Position
        {
            get;
            set;
        }

        [SerializeField]
        public Quaternion Rotation
        {
            get;
            set;
        }

        public TransformPackage(int index, Vector3 position, Quaternion rotation)
        {
            Index = index;
            Position = position;
            Rotation = rotation;
        }
    }

    protected class InterpolationPackage
    {
        public float timeStamp;
        public bool respawn;
        public List<TransformPackage> packages = new List<TransformPackage>();
    }

    public void StopAutomaticSync()
    {
        StopAllCoroutines();
    }

    public void StartAutomaticSync()
    {
        if (sendRate > 0)
        {
            StartCoroutine(UpdateIfConnected());
        }
    }
    protected override void NetStart()
    {
        // Nulls are removed before sizing tempPackages, so the slot count equals the count of
        // transforms that indexes refer to.
        RemoveAllNulls();
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            tempPackages.Add(new TransformPackage());
        }
        initialized = true;
    }

    public override void OnStartAuthority()
    {
        base.OnStartAuthority();
    }

    /// <summary>
    /// Sends each transform's current world pose through the status RPC pair, which sets poses
    /// directly instead of going through the timeline.
    /// </summary>
    protected void NewClientConnected(NetworkConnection conn)
    {
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            CmdUpdateTransformStatus(i, transformsToSync[i].transform.position, transformsToSync[i].transform.rotation);
        }
    }

    #region RPCStatusUpdate
    [Command(channel = 4)]
    protected void CmdUpdateTransformStatus(int i, Vector3 position, Quaternion rotation)
    {
        RpcUpdateTransformStatus(i, position, rotation);
    }

    [ClientRpc(channel = 4)]
    protected void RpcUpdateTransformStatus(int i, Vector3 position, Quaternion rotation)
    {
        if (transformsToSync == null)
        {
            return;
        }
        transformsToSync[i].transform.position = position;
        transformsToSync[i].transform.rotation = rotation;
    }
    #endregion

    protected void RemoveAllNulls()
    {
        transformsToSync.RemoveAll(t => ObjectUtil.IsNull(t.transform));
    }

    protected void OnDisable()
    {
        // When the object is disabled while connected, peers get a far-off position flagged as a
        // spawn, so their copies snap there instead of gliding.
        if (NetService != null && NetService.IsConnected())
        {
            SendUnusedPosition(Time.unscaledTime);
        }
    }
   
    protected override void NetUpdate()
    {
        SendTransforms(Time.unscaledTime);
    }

    /// <summary>
    /// Sends the same distant point with identity rotation for each non-null transform, then ends
    /// the stream with spawn true, which makes GetStep return 1 on receivers.
    /// </summary>
    public void SendUnusedPosition(float timeStamp)
    {
        Vector3 unusedPos = new Vector3(50000f, 50000f, 50000f);
        
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            if (ObjectUtil.IsNull(transformsToSync[i].transform))
            {
                continue;
            }

            CmdSendTransform(i, unusedPos, Quaternion.identity);
        }

        CmdFinishStream(timeStamp, true);
        
    }

    public void Respawn(Vector3 pos, Quaternion rot, int i = 0)
    {
        CmdSendRespawn(pos, rot);
    }

    #region RPCSpawn
    [Command(channel = 4)]
    protected void CmdSendRespawn(Vector3 pos, Quaternion rot)
    {
        RpcReceiveRespawn(pos, rot);
    }

    [ClientRpc(channel = 4)]
    protected void RpcReceiveRespawn(Vector3 pos, Quaternion rot)
    {
        // The owner already holds the pose, so only remote copies store it for Update to apply.
        if (hasAuthority)
        {
            return;
        }
        respawnPos = pos;
        respawnRot = rot;
        isRespawning = true;
    }
    #endregion

    public virtual void SendTransforms(float timeStamp, bool spawn = false)
    {
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            // A missing or inactive transform sends nothing, so its slot in tempPackages keeps the
            // last value received.
            if (ObjectUtil.IsNull(transformsToSync[i].transform) || !transformsToSync[i].transform.gameObject.activeInHierarchy)
            {
                continue;
            }

            // Slot 0 goes out in world space and the other slots relative to their parents, which
            // matches how Interpolate writes them back.
            CmdSendTransform(i, (i == 0 ? transformsToSync[i].transform.position : transformsToSync[i].transform.localPosition),
               (i == 0 ? transformsToSync[i].transform.rotation : transformsToSync[i].transform.localRotation));
        }
        CmdFinishStream(timeStamp, spawn);
    }

    #region RPCSync
    [Command(channel = 4)]
    protected void CmdSendTransform(int i, Vector3 position, Quaternion rotation)
    {
       
        RpcReceiveTransform(i, position, rotation);
    }

    [ClientRpc(channel = 4)]
    protected void RpcReceiveTransform(int i, Vector3 position, Quaternion rotation)
    {
        // Updates are ignored until CanStartInterpolation is true, on the owner, and for indexes
        // beyond the slots created in NetStart.
        if (!CanStartInterpolation() || hasAuthority || tempPackages.Count <= i)
        {
            return;
        }
        tempPackages[i] = new TransformPackage(i, position, rotation);
    }
    #endregion

    #region RPCStreamEnd
    [Command(channel = 4)]
    protected void CmdFinishStream(float timeStamp, bool spawn)
    {
        RpcFinishStream(timeStamp, spawn);
    }

    [ClientRpc(channel = 4)]
    protected void RpcFinishStream(float timeStamp, bool spawn)
    {
        if (hasAuthority)
        {
            return;
        }
        // The first finish call after initialization only arms the flag, so partial data received
        // before it never becomes a snapshot.
        if (!CanStartInterpolation())
        {
            newPackage = true;
            return;
        }
        InterpolationPackage package = new InterpolationPackage();
        package.timeStamp = timeStamp;
        package.respawn = spawn;
        package.packages = new List<TransformPackage>(tempPackages);

        timeLine.Push(package);

        // Does nothing while already interpolating or with fewer than two snapshots, so motion
        // begins only after two finish calls have followed the arming call.
        StartInterpolation();
    }
    #endregion

    protected bool CanStartInterpolation()
    {
        return initialized && newPackage;
    }
    protected void Update()
    {
        if (hasAuthority)
        {
            return;
        }

        // Both clocks use unscaled time: SyncTime decides when to advance to the next snapshot,
        // and deltaSyncTime drives the blend factor.
        SyncTime += Time.unscaledDeltaTime;
        deltaSyncTime += Time.unscaledDeltaTime;

        if (!isRespawning)
        {
            Interpolate();
        } else
        {
            interpolating = false;
            setTransformOnRespawn();
        }
    }

    protected void StartInterpolation()
    {
        if (interpolating)
        {
            return;
        }

        if (timeLine.Count < 2)
        {
            return;
        }

        // The newest snapshot becomes the target and the one pushed before it becomes the origin;
        // for example, stamps 10.0 then 10.1 give from 10.0, to 10.1 and SyncTime 9.67.
        toPackage = timeLine.Pop();
        fromPackage = timeLine.Pop();

        SyncTime = fromPackage.timeStamp - delay;
        deltaSyncTime = 0.0f;

        interpolating = true;
    }

    protected void setTransformOnRespawn()
    {
        // Clearing drops snapshots recorded before the respawn; only slot 0 is moved, so children
        // follow through the hierarchy.
        timeLine.Clear();
        for (int i = 0; i < transformsToSync.Count; i++)
        {
            if (i == 0)
            {
                transformsToSync[i].transform.position = respawnPos;
                if (transformsToSync[i].syncRotation)
                {
                    transformsToSync[i].transform.rotation = respawnRot;
                }
            }
            else
            {
                // Children keep their local offsets and follow the root.
                continue;
            }
        }
        isRespawning = false;
    }

    protected void ChangePackage()
    {
        // Measures how far SyncTime has passed the target; in the example above, it turns positive
        // after 0.43 seconds of frames.
        float roundTripDelta = SyncTime - toPackage.timeStamp;

        // With nothing newer to move to, playback stops until StartInterpolation gets two fresh
        // snapshots.
        if (roundTripDelta > 0 && timeLine.IsEmpty())
        {
            interpolating = false;
            return;
        }

        if (roundTripDelta > 0 && Math.Abs(timeLine.Peek().timeStamp - toPackage.timeStamp) > float.Epsilon)
        {
            // The overshoot is kept, so the blend into the next segment continues from where time
            // actually is.
            deltaSyncTime = roundTripDelta;
            fromPackage = toPackage;
            toPackage = timeLine.Pop();
            // A gap above MaxDelay (0.5 s) with more snapshots waiting restarts from one more
            // popped snapshot and resets the lag. It also overwrites that snapshot's slots with
            // the current pose, so the blend starts from where the objects are now.
            if (toPackage.timeStamp - fromPackage.timeStamp > MaxDelay && timeLine.Count > 0)
            {
                fromPackage = timeLine.Pop();
                SyncTime = fromPackage.timeStamp - delay;

                for (int i = 0; i < transformsToSync.Count; i++)
                {
                    if (i == 0)
                    {
                        fromPackage.packages[i] = new TransformPackage(i, transformsToSync[i].transform.position, transformsToSync[i].transform.rotation);
                    }
                    else
                    {
                        fromPackage.packages[i] = new TransformPackage(i, transformsToSync[i].transform.localPosition, transformsToSync[i].transform.localRotation);
                    }
                }
            }
            // Any snapshots left on the stack after an advance are discarded; later finish calls
            // refill it.
            timeLine.Clear();
        }
    }

    protected float GetStep()
    {
        float diffTime = toPackage.timeStamp - fromPackage.timeStamp;
        // The blend factor is elapsed time over segment length, so 0.05 s into a 0.1 s segment
        // gives 0.5. Lerp and Slerp clamp values above 1, so the pose holds at the target until
        // ChangePackage moves on.
        float step = deltaSyncTime / diffTime;

        // A root jump over MaxDistance (40 units) or a respawn snapshot snaps straight to the
        // target.
        if (IsTooFarAway(fromPackage.packages[0].Position, toPackage.packages[0].Position) || toPackage.respawn)
        {
            step = 1f;
        }

        return step;
    }

    protected void Interpolate()
    {

        if (!interpolating)
        {
            return;
        }
        if (fromPackage.packages.Count == 0)
        {
            return;
        }
        ChangePackage();

        float step = GetStep();

        for (int i = 0; i < transformsToSync.Count; i++)
        {
            if (i == 0)
            {
                transformsToSync[i].transform.position = Vector3.Lerp(fromPackage.packages[i].Position, toPackage.packages[i].Position, step);
                if (transformsToSync[i].syncRotation)
                {
                    transformsToSync[i].transform.rotation = Quaternion.Slerp(fromPackage.packages[i].Rotation, toPackage.packages[i].Rotation, step);
                }
            }
            else
            {
                transformsToSync[i].transform.localPosition = Vector3.Lerp(fromPackage.packages[i].Position, toPackage.packages[i].Position, step);
                if (transformsToSync[i].syncRotation)
                {
                    transformsToSync[i].transform.localRotation = Quaternion.Slerp(fromPackage.packages[i].Rotation, toPackage.packages[i].Rotation, step);
                }
            }     
        }
    }

    protected bool IsTooFarAway(Vector3 origin, Vector3 end)
    {
        // Compares squared length against 40 squared, which is 1600, so no square root is needed.
        return (Vector3.SqrMagnitude(origin - end) > MaxDistance * MaxDistance);
    }

    protected void OnDestroy()
    {
        timeLine.Clear();
        timeLine = null;
    }

    protected override bool ShouldAddBehaviour()
    {
        // Decides from attached component types and name substrings whether this object receives
        // the component.
        return ObjectUtil.IsNotNull(this.GetComponent<VehicleMeshDescriptor>()) ||
               ObjectUtil.IsNotNull(this.GetComponent<JALTALORTrafficVehicleGraphicsDescriptor>()) ||
               ObjectUtil.IsNotNull(this.GetComponent<BellowsDescriptor>()) ||
               ObjectUtil.IsNotNull(this.GetComponent<AGXMultipleTransformsDescriptor>()) ||
               this.name.Contains("Pedestrian") ||
               this.name.Contains("Crossing") ||
               this.name.Contains("TrafficCrash") ||
               this.name.Contains("BrokenCrash") ||
               this.name.Contains("Wheelchair_PF") ||
               ObjectUtil.IsNotNull(this.GetComponent<TellaDor.Services.Passengers.PassengerDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        var networkTransform = GetComponent<NetworkTransform>();
        if (ObjectUtil.IsNotNull(networkTransform))
        {
            // Destroys any NetworkTransform on the object, with asset destruction allowed.
            DestroyImmediate(networkTransform, true);
        }
    }

    protected override void DefaultConfiguration()
    {
        // Defaults to a send rate of 10 and the object's own transform as slot 0 with rotation
        // sync.
        sendRate = 10;
        transformsToSync.Add(new SyncableTransfrom(this.transform, true));
    }

    public virtual void AddTransform(Transform t, bool interpolateRotation)
    {
        transformsToSync.Add(new SyncableTransfrom(t, interpolateRotation));
    }

    public void RemoveTransform(Transform t)
    {
        // Removes only the first entry matching t, and removes nothing if none matches; removing
        // the last entry destroys this component at once.
        transformsToSync.Remove(transformsToSync.FirstOrDefault(p => p.transform == t));
        if (!transformsToSync.Any())
        {
            DestroyImmediate(this, true);
        }
    }

    public void RemoveBaseTransform()
    {
        RemoveTransform(transform);
    }
}
