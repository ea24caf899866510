using TellaDor.Services;
using System;

namespace TellaDor.Services
{
    /// <summary>
    /// Interface to access all HW and License info
    /// </summary>
    public interface ISimFleetService : IGlobalService, IService
    {   
        /// <summary>
        /// System HWID for SimFleet
        /// </summary>
        string HWID { get; }

        /// <summary>
        ///  SimSerial number for SimFleet
        /// </summary>
        string SerialNumber { get; }

        /// <summary>
        ///  IP string for Cerberus 
        /// </summary>
        string IP { get; }

        /// <summary>
        /// AGX Unity license
        /// </summary>
        string AGXLicense { get; }

        /// <summary>
        /// Session Check  String. Use to check if active WS. Null if not active
        /// </summary>
        string CheckSimSerialNumber { get; }


        /// <summary>
        /// Event called when check_sim call returns
        /// </summary>
        event SimFleetOperationResult OnCheckSimResult;

        /// <summary>
        /// Event called when HWid call returns
        /// </summary>
        event SimFleetOperationResult OnHWIdResult;

        /// <summary>
        /// Event called when SimSerialNumber call returns
        /// </summary>
        event SimFleetOperationResult OnSerialNumberResult;

        /// <summary>
        /// The synchronous form blocks until validation finishes; the asynchronous form reports
        /// back through the result events below.
        /// </summary>
        void SynchronousValidateSystem();
        void AsynchronousValidateSystem();
        /// <summary>
        /// The authentication type tells callers which licence path applies to this system.
        /// </summary>
        ContextParamKeys.AuthenticationType GetAuthenticationType();
    }

    /// <summary>
    /// Every hardware and licence call reports back with a WSResult through this one delegate
    /// shape.
    /// </summary>
    public delegate void SimFleetOperationResult(WSResult result);
}
