using Zenject;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using TellaDor.Services.Registry;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// This class controls the whole process of reading a gameobject recorded
    /// </summary>
    public class ReplayPlayerController
    {
        /// <summary>
        /// Gameobject 'copy' that the users are going to see
        /// </summary>
        public GameObject ReplayGo { get; private set; }

        /// <summary>
        /// All the players added for the gameobject
        /// </summary>
        private List<IReplayPlayer> players = new List<IReplayPlayer>();

        /// <summary>
        /// Reads this object's block from the shared reader, so objects must be built in the same
        /// order they were written.
        /// </summary>
        public ReplayPlayerController(GameObject replayGo, DiContainer container, BinaryReader file, int lastIndex)
        {
            ReplayGo = replayGo;

            // Physics and network sync are stripped so recorded state alone drives the copy.
            RemovePhysics();
            RemoveNet();

            LoadGameObject(file, container, lastIndex);
        }

        /// <summary>
        /// Removed physics components
        /// </summary>
        private void RemovePhysics()
        {
            List<Component> removeQueque = new List<Component>();
            // Components returned by the first destroy pass are destroyed again in a second pass
            // below.
            removeQueque.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<ConfigurableJoint>().ToList<Component>()));
            removeQueque.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<Rigidbody>().ToList<Component>()));
            removeQueque.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponentsInChildren<Rigidbody>().ToList<Component>()));
            removeQueque.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<Collider>().ToList<Component>()));
            removeQueque.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponentsInChildren<Collider>(true).ToList<Component>()));

            ReplayUtils.DestroyComponents(removeQueque);
        }

        /// <summary>
        /// Removes net components
        /// </summary>
        private void RemoveNet()
        {
            List<Component> removeQueque = new List<Component>();
            removeQueque.AddRange(ReplayUtils.DestroyComponents(ReplayGo.GetComponents<AttachToVehicleGraphicSync>().ToList<Component>()));

            ReplayUtils.DestroyComponents(removeQueque);
        }

        /// <summary>
        /// Goes through all the gameobject in the replay file to load all the related information
        /// </summary>
        /// <param name="file"></param>
        private void LoadGameObject(BinaryReader file, DiContainer container, int lastIndex)
        {
            // Each player block is led by a 16-bit recorder id; END_GAMEOBJECT ends this object's
            // list and the reader then stands at the next object.
            for (RecorderID id = (RecorderID)file.ReadInt16(); id != RecorderID.END_GAMEOBJECT; id = (RecorderID)file.ReadInt16())
            {
                IReplayPlayer player = ReplayResolver.PlayerResolve(ReplayGo, id, container);
                player.InitPlayer();
                // Each player must consume exactly its own data, or every following id is misread.
                player.LoadData(file, lastIndex);
                players.Add(player);
            }
        }

        /// <summary>
        /// Called separately from the constructor, after loading is done.
        /// </summary>
        public void FinishInitialization()
        {
            foreach (IReplayPlayer item in players)
            {
                item.FinishInitialization();
            }
        }

        /// <summary>
        /// Plays the gameobject based on the index
        /// </summary>
        public void Play(int index)
        {
            foreach (IReplayPlayer item in players)
            {
                item.Play(index);
            }
        }

        /// <summary>
        /// Forces to go to a given index, used when Jump is pressed
        /// </summary>
        public void RewindTo(int index)
        {
            foreach (IReplayPlayer item in players)
            {
                item.RewindTo(index);
            }
        }

        public void Pause()
        {
            foreach (IReplayPlayer item in players)
            {
                item.Pause();
            }
        }

        public void Unpause()
        {
            foreach (IReplayPlayer item in players)
            {
                item.Unpause();
            }
        }

        /// <summary>
        /// Only drops references; the player components stay on the GameObject.
        /// </summary>
        public void Destroy()
        {
            players.Clear();
            players = null;

        }
    }
}
