/*
 * Manages doors addressed by an int index, with a main door and secondary doors as groups. State
 * can be read for each door, for each group or as bool arrays, and changed through Set, OpenAll,
 * CloseAll and Toogle calls. Block and Unblock work on one index, and ForceUnblock takes no index.
 * Two events pass the index and Door when a door toggles or fails to close, and GetClosestDoor
 * returns both through out parameters.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IDoorCollection
    {
        event System.Action<int, Door> OnDoorToggled;
        event System.Action<int, Door> OnCloseFailed;
        int Count { get; }
        bool IsMainDoorOpen();
        bool IsSecondaryDoorsOpen();
        bool IsAnyOpen();
        bool IsOpen(int index);
        bool[] DoorsState { get; }
        bool[] DoorsCloseFailed { get; }
        bool AreAllDoorsOpen();

        void SetMainDoor(bool isOpen);
        void SetDoor(int index, bool isOpen);
        void SetSecondaryDoors(bool isOpen);

        void OpenAll();
        void CloseAll();
        void ToogleAll();
        void ToogleMainDoor();
        void ToogleDoor(int index);
        void ToogleSecondaryDoors();

        bool IsMainDoorBlocked { get; }
        bool IsSecondaryDoorBlocked { get; }

        void GetClosestDoor(Vector3 pos, out int index, out Door closestDoor);

        void Block(int index);
        void Unblock(int index);
        void ForceUnblock();
    }
}
