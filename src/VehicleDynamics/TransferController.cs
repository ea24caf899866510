/*
 * Holds a pickup's transfer-case settings and notifies listeners through events when the transfer
 * position or differential block is set or chains are requested. CreateIfPickup returns null
 * unless the vehicle carries a UserVehiclePickup component.
 */
using TellaDor.Vehicles;
using System;
using UnityEngine;
using VehiclePhysics;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class TransferController : ITransfer, IComponent
    {
        private VehicleBase v;

        public TransferState TransferPosition { get; private set; }

        public event Action OnChains;
        public event Action OnTransfer;
        public event Action OnDifferential;

        public bool DifferentialBlock { get; private set; }

        public bool TwoH { get; private set; }
        public bool FourH { get; private set; }
        public bool FourL { get; private set; }

        public TransferController(Vehicle vehicle)
        {
            v = vehicle.VehicleBase;
        }

        public static TransferController CreateIfPickup(Vehicle vehicle)
        {
            if (ObjectUtil.IsNotNull(vehicle.GetComponent<UserVehiclePickup>()))
            {
                return new TransferController(vehicle);
            }
            return null;
        }

        /// <summary>
        /// Events fire on every call, even when the value is unchanged.
        /// </summary>
        public void SetTransferInput(TransferState transferInput)
        {
            TransferPosition = transferInput;
            OnTransfer?.Invoke();
        }

        public void SetDifferentialBlock(bool blockInput)
        {
            DifferentialBlock = blockInput;
            OnDifferential?.Invoke();
        }

        /// <summary>
        /// The 2H, 4H and 4L flags are set independently, with no event and nothing keeping only
        /// one of them true.
        /// </summary>
        public void SetTwoH(bool twoH)
        {
            TwoH = twoH;
        }

        public void SetFourH(bool fourH)
        {
            FourH = fourH;
        }

        public void SetFourL(bool fourL)
        {
            FourL = fourL;
        }

        public void SetChains()
        {
            OnChains?.Invoke();
        }
    }
}
