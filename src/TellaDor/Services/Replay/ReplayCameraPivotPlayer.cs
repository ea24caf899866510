/*
 * Replays a camera pivot by setting the recorded world position and Euler angles on the object's
 * first child. InitPlayer strips joints, rigidbodies and other components from the object and its
 * children through ReplayUtils.DestroyComponents, then adds a ReplayCameraDescriptor to the child.
 * There is no default data.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TellaDor.Services.Replay.DataTypes;
using UnityEngine;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayCameraPivotPlayer : ReplayBasePlayer<ReplayTransformData>
    {
        [Inject]
        private ISceneReplayService replayService;
        private ReplayTransformData current;
        private ReplayTransformData next;
        private Vector3 positionLerp;
        private Vector3 rotationLerp;
        private GameObject child;

        public override void InitPlayer()
        {
            child = transform.GetChild(0).gameObject;
            RemovePhysics();
            child.AddComponent<ReplayCameraDescriptor>();
        }

        private void RemovePhysics()
        {
            var list = new List<Component>();
            // Joints are removed before rigidbodies because a ConfigurableJoint requires a
            // Rigidbody. The lists returned by each call are gathered and passed to one final
            // DestroyComponents call.
            list.AddRange(ReplayUtils.DestroyComponents(GetComponentsInChildren<ConfigurableJoint>().ToList<Component>()));
            list.AddRange(ReplayUtils.DestroyComponents(GetComponentsInChildren<Rigidbody>().ToList<Component>()));
            list.AddRange(ReplayUtils.DestroyComponents(GetComponents<Component>().ToList()));
            list.AddRange(ReplayUtils.DestroyComponents(GetComponentsInChildren<Component>(true).ToList()));
            ReplayUtils.DestroyComponents(list);
        }

        public override void LoadDefaultData(BinaryReader reader) { }

        public override void Play(int index)
        {
            var current = RecordData.Get(index);
            child.transform.position = current.Position;
            child.transform.eulerAngles = current.Rotation;
        }
    }
}
