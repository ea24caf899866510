/*
 * Transfer case contract whose 2H, 4H and 4L positions are set through one enum or through
 * separate setters. It also covers a differential block and chains, each with its own change
 * event.
 */
using System;
using VehicleDynamics.Input;

namespace VehicleDynamics
{
    /// <summary>
    /// Values are implicit: TwoH is 0, FourH is 1 and FourL is 2.
    /// </summary>
    public enum TransferState
    {
        TwoH,
        FourH,
        FourL
    }

    public interface ITransfer : IComponent
    {
        TransferState TransferPosition { get; }
        bool DifferentialBlock { get; }
        bool TwoH { get; }
        bool FourH { get; }
        bool FourL { get; }

        void SetTransferInput(TransferState transferInput);
        void SetDifferentialBlock(bool block);
        void SetTwoH(bool twoH);
        void SetFourH(bool fourH);
        void SetFourL(bool fourL);
        void SetChains();

        event Action OnChains;
        event Action OnTransfer;
        event Action OnDifferential;
    }
}
