/*
 * Reports transfer box input and engagement as integers, sets a gear ratio for each input type and
 * signals engagement.
 */
using System;
using VehicleDynamics.Input;

namespace VehicleDynamics
{
    public interface ITransferBox : IComponent
    {
        int TransferBoxInput { get; }
        int TransferBoxEngaged { get; }
        void SetGearsRatio(float gearsRatio, TransferBoxInput.InputType inputType);
        event Action OnTransferBoxEngaged;
    }
}
