/*
 * Keeps a serialized list of vehicle doors, opens and closes them singly or in groups, and ties
 * their state to the vehicle brakes. SetVehicle must run first: it fetches the brakes and
 * transform components and allocates the DoorsState and DoorsCloseFailed mirrors. Every open or
 * close passes through SetDoor. SetDoor refuses to close a door whose blocked flag is set.
 * Otherwise it moves the door, refreshes the mirrors, re-evaluates the brake block and raises
 * events. Index 0 is the main door, and every higher index shares one secondary blocked flag.
 */
using Sirenix.OdinInspector;
using System;
using System.Linq;
using UnityEngine;

namespace VehicleDynamics
{

    [Serializable]
    public class DoorCollection : IDoorCollection, IVehicleReliant
    {
        [SerializeField]
        [LabelWidth(50)]
        private Door[] doors = new Door[0];

        private IVehicleBrakes brakes;
        private IVehicleTransform vehicleTransform;
        /// <summary>
        /// Parallel to doors and sized by Init; it is null until SetVehicle has run, so SetDoor
        /// throws before that.
        /// </summary>
        public bool[] DoorsState { get; private set; }
        public bool[] DoorsCloseFailed { get; private set; }

        /// <summary>
        /// Raised only when the door's IsOpen actually changed, so opening an already open door
        /// raises nothing.
        /// </summary>
        public event System.Action<int, Door> OnDoorToggled;
        /// <summary>
        /// Raised when a close is refused because of a blocked flag; the door and both mirror
        /// arrays are left as they were.
        /// </summary>
        public event System.Action<int, Door> OnCloseFailed;

        public int Count
        {
            get
            {
                return doors.Length;
            }
        }

        public bool IsMainDoorBlocked { get; private set; }
        public bool IsSecondaryDoorBlocked { get; private set; }

        public void SetVehicle(Vehicle vehicle)
        {
            brakes = vehicle.GetInteriorComponent<IVehicleBrakes>();
            vehicleTransform = vehicle.GetInteriorComponent<IVehicleTransform>();
            Init();
        }

        private void Init()
        {
            DoorsState = new bool[Count];
            DoorsCloseFailed = new bool[Count];

            UpdateDoorsState();
        }

        public void SetDoor(int index, bool open)
        {
            Door door = doors[index];
            bool blocked = IsBlocked(index, open);
            if (blocked)
            {
                OnCloseFailed?.Invoke(index, door);
                return;
            }

            bool oldValue = door.IsOpen;
            door.SetOpen(open);
            UpdateDoorState(index, open);

            UpdateDoorCloseFailed(index, blocked);
            // Brakes are re-evaluated on every call that gets past the block check, even when the
            // door did not change.
            UpdateBlockBrakes();
            if (oldValue != door.IsOpen)
            {
                OnDoorToggled?.Invoke(index, door);
            }
        }

        /// <summary>
        /// Only closing can be blocked: index 0 reads the main flag, and any higher index reads the
        /// shared secondary flag.
        /// </summary>
        private bool IsBlocked(int index, bool open)
        {
            if (open) return false;
            if (index == 0 && Count > 0 && IsMainDoorBlocked) return true;
            if (index > 0 && Count > 1 && IsSecondaryDoorBlocked) return true;
            return false;
        }

        public void SetAll(bool isOpen)
        {
            for (int i = 0; i < Count; i++)
            {
                SetDoor(i, isOpen);
            }
        }

        public void SetMainDoor(bool isOpen)
        {
            if (Count > 0) SetDoor(0, isOpen);

        }

        public void SetSecondaryDoors(bool isOpen)
        {
            for (int i = 1; i < Count; i++)
            {
                SetDoor(i, isOpen);
            }
        }

        public void OpenAll()
        {
            SetAll(true);
        }

        public void CloseAll()
        {
            SetAll(false);
        }


        /// <summary>
        /// Each door is toggled on its own, so a refused close affects only that door while the
        /// others still change.
        /// </summary>
        public void ToogleAll()
        {
            for (int i = 0; i < Count; i++)
            {
                ToogleDoor(i);
            }
        }

        public void ToogleMainDoor()
        {
            if (Count > 0) ToogleDoor(0);
        }

        public void ToogleDoor(int index)
        {
            Door d = doors[index];

            SetDoor(index, !d.IsOpen);
        }

        public void ToogleSecondaryDoors()
        {
            for (int i = 1; i < Count; i++)
            {
                ToogleDoor(i);
            }
        }

        public bool IsMainDoorOpen()
        {
            return Count > 0 && doors[0].IsOpen;
        }

        public bool IsSecondaryDoorsOpen()
        {
            // With zero or one door, Skip(1) leaves an empty sequence and All returns true for it.
            return doors.Skip(1).All(door => door.IsOpen);
        }

        public bool IsAnyOpen()
        {
            return doors.Any(d => d.IsOpen);
        }

        public bool IsOpen(int index)
        {
            return doors[index].IsOpen;
        }

        private void UpdateDoorCloseFailed(int index, bool isBlocked)
        {
            DoorsCloseFailed[index] = isBlocked;
        }

        private void UpdateDoorState(int index, bool value)
        {
            DoorsState[index] = value;
        }

        /// <summary>
        /// Seeds both mirrors from each door's current IsOpen at startup; the brakes are not
        /// touched here.
        /// </summary>
        private void UpdateDoorsState()
        {
            for (int i = 0; i < Count; i++)
            {
                bool value = IsOpen(i);
                UpdateDoorState(i, value);
                UpdateDoorCloseFailed(i, IsBlocked(i, value));
            }
        }

        public bool AreAllDoorsOpen()
        {
            // With no doors this returns false, unlike IsSecondaryDoorsOpen, which returns true in
            // that case.
            if (doors.Any())
            {
                return doors.All(door => door.IsOpen);
            }
            return false;
        }

        /// <summary>
        /// Blocks the brakes while any door is open and unblocks them once all are closed; this
        /// needs the brakes fetched by SetVehicle.
        /// </summary>
        private void UpdateBlockBrakes()
        {
            if (IsAnyOpen())
            {
                brakes.Block(this);
            }
            else
            {
                brakes.Unblock(this);
            }
        }

        /// <summary>
        /// Door positions are local to the vehicle and are converted to world space before
        /// measuring. With no doors, index stays -1 and closestDoor stays null. On equal distances
        /// the lower index wins, because the test is strict.
        /// </summary>
        public void GetClosestDoor(Vector3 pos, out int index, out Door closestDoor)
        {
            float minDistance = Mathf.Infinity;
            index = -1;
            closestDoor = null;

            for (int i = 0; i < Count; i++)
            {
                Door d = doors[i];
                var distance = Vector3.Distance(pos, vehicleTransform.LocalToWorld(d.position));
                if (distance < minDistance)
                {
                    minDistance = distance;
                    index = i;
                    closestDoor = d;
                }
            }
        }

        public void Block(int index)
        {
            Block(index, true);
        }

        public void Unblock(int index)
        {
            Block(index, false);
        }

        /// <summary>
        /// Clears both flags only; door states and the brakes stay as they are until the next
        /// SetDoor.
        /// </summary>
        public void ForceUnblock()
        {
            IsMainDoorBlocked = false;
            IsSecondaryDoorBlocked = false;
        }

        /// <summary>
        /// Indices at or above Count are ignored. Any other index except 0 writes the single
        /// secondary flag, so unblocking door 2 also unblocks door 1.
        /// </summary>
        private void Block(int index, bool blockState)
        {
            if (index < Count)
            {
                if (index == 0)
                {
                    IsMainDoorBlocked = blockState;
                }
                else
                {
                    IsSecondaryDoorBlocked = blockState;
                }
            }
        }
    }
}
