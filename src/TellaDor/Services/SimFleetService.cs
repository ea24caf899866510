/*
 * Local SimFleet service that identifies the simulator through a Cerberus instance: it fetches the
 * hardware ID, the serial number and the check-sim data, then exposes the values read from them.
 * GlobalInitialization must run first; until it sets IsServiceReady, both validate methods do
 * nothing. The synchronous path runs the three web-service calls in order, then stores the HWID,
 * the check-sim serial number and the IP in the context service and in a new SimulatorInfo. The
 * asynchronous path only starts the calls and forwards each result through its event.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using TellaDor.Configuration;
using TellaDor.Exceptions;
using TellaDor.Services.Simfleet;
using UnityEngine;
using Zenject;

namespace TellaDor.Services
{
    /// <summary>
    /// <para>Servicio SimFleet local</para>
    /// </summary>
    public class SimFleetService : ISimFleetService
    {
        public event SimFleetOperationResult OnCheckSimResult;
        public event SimFleetOperationResult OnHWIdResult;
        public event SimFleetOperationResult OnSerialNumberResult;

        public string ServiceName { get; private set; }

        public bool IsServiceReady { get; private set; }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public string HWID
        {
            get
            {
                // Reads the HWID that Cerberus kept from the last GET_HWID_RESPONSE it parsed. If
                // none has been read, Cerberus logs a warning and yields an empty string.
                return this.cerberus.GetHWIDfromHWID();
            }
        }

        public string SerialNumber
        {
            get
            {
                // Same for SERIAL_NUMBER from the last GET_SERIAL_NUMBER_RESPONSE; the result is
                // an empty string when it is missing.
                return this.cerberus.GetSerialNumberfromSerialNumber();
            }
        }

        public string IP
        {
            get
            {
                // Resolves the local host name through DNS and takes the first IPv4 (InterNetwork)
                // address, skipping IPv6 ones.
                return Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork).ToString();
            }
        }

        public string CheckSimSerialNumber
        {
            get
            {
                // Unlike SerialNumber, this reads the check-sim data. Cerberus also copies the
                // SIM_INFO children into that data, so a SERIAL_NUMBER nested there is found.
                return this.cerberus.GetStrParameter("SERIAL_NUMBER");
            }
        }

        public string AGXLicense
        {
            get
            {
                return this.cerberus.GetAGXLicense();
            }
        }

        #region Zenject  fields
        [Inject]
        private IConfiguration Configuration;
        [Inject]
        private IContextService ContextService;

        [Inject]
        private ErrorResolver errorresolver;
        [Inject]
        private IErrorHandler errorHandler;

        #endregion

        private ICerberus cerberus;

        public void GlobalInitialization()
        {
            // The guard makes repeated calls no-ops once a Cerberus has been created.
            if (!IsServiceReady)
            {
                try
                {
                    cerberus = new Cerberus(this.Configuration);
                    IsServiceReady = true;
                    if (ObjectUtil.IsNotNull(this.OnServiceReady))
                        this.OnServiceReady(this);
                }
                catch (SMKException e)
                {
                    // A construction failure is reported to listeners with group 32, code 5 and
                    // the exception message.
                    if (ObjectUtil.IsNotNull(this.OnServiceFailed))
                        this.OnServiceFailed(this, 32, 5, e.Message);
                }
            }
        }

        protected void TreatHWIdResult(WSResult result)
        {
            if (ObjectUtil.IsNotNull(this.OnHWIdResult))
                this.OnHWIdResult(result);
        }

        protected void TreatSerialNumberResult(WSResult result)
        {
            if (ObjectUtil.IsNotNull(this.OnSerialNumberResult))
                this.OnSerialNumberResult(result);
        }

        protected void TreatCheckSimResult(WSResult result)
        {
            if (ObjectUtil.IsNotNull(this.OnCheckSimResult))
                this.OnCheckSimResult(result);
        }

        public virtual void SynchronousValidateSystem()
        {
            if (this.IsServiceReady)
            {

                try
                {
                    GetHWIDWS HWIdWS = new GetHWIDWS(this.cerberus, this.errorresolver, this.Configuration);
                    var result = HWIdWS.SynchronousExecution();
                    this.TreatHWIdResult(result);
                    GetSerialNumberWS SerialNumberWS = new GetSerialNumberWS(this.cerberus, this.errorresolver, this.Configuration);

                    var result2 = SerialNumberWS.SynchronousExecution();
                    TreatSerialNumberResult(result2);

                    CheckSimWS checkSimWS = new CheckSimWS(this.cerberus, this.errorresolver, this.Configuration);

                    var result3 = checkSimWS.SynchronousExecution();
                    TreatCheckSimResult(result3);

                    string ip = IP.Replace('.', '_');
                    //Set in preferences
                    this.ContextService.SetVariableValue("Simulator_HWID", HWID);
                    // The serial number stored here comes from the check-sim data, not from the
                    // serial-number call.
                    this.ContextService.SetVariableValue("Simulator_Serial_Number", CheckSimSerialNumber);
                    this.ContextService.SetVariableValue("Simulator_IP", ip);

                    var _simFleetInfo = ScriptableObject.CreateInstance<SimulatorInfo>();                    
                    _simFleetInfo.HWID = HWID;
                    _simFleetInfo.SerialNumber = CheckSimSerialNumber;
                    _simFleetInfo.IP = ip;
                    ContextService.CurrentSimulatorInfo = _simFleetInfo;
                }
                catch (Exception e)
                {
                    // Any exception from the calls or the context updates is logged and raised as
                    // error 31, 0. The steps after the failing one are skipped.
                    Debug.LogError(e.ToString());
                    this.errorHandler.RaiseError(31, 0, e.Message);
                }
            }
        }


        /// <summary>
        /// Starts the three calls in the same order as the synchronous path, but does not wait for
        /// them or update the context service. Results reach listeners only through the three
        /// result events.
        /// </summary>
        public virtual void AsynchronousValidateSystem()
        {
            if (this.IsServiceReady)
            {
                GetHWIDWS HWIdWS = new GetHWIDWS(this.cerberus, this.errorresolver, this.Configuration);
                HWIdWS.AsynchronousExecution(this.TreatHWIdResult);


                GetSerialNumberWS SerialNumberWS = new GetSerialNumberWS(this.cerberus, this.errorresolver, this.Configuration);
                SerialNumberWS.AsynchronousExecution(this.TreatSerialNumberResult);

                CheckSimWS checkSimWS = new CheckSimWS(this.cerberus, this.errorresolver, this.Configuration);
                checkSimWS.AsynchronousExecution(this.TreatCheckSimResult);
            }
        }

        public ContextParamKeys.AuthenticationType GetAuthenticationType()
        {
            if (IsServiceReady && ObjectUtil.IsNotNull(cerberus))
                return cerberus.GetAuthenticationType();
            else
            {
                // Without a ready service and a Cerberus, error 33, 1 is raised and
                // BIOMETRY_AND_ID is returned. That is the same value Cerberus maps an
                // AUTHENTICATION_TYPE of 0 to.
                string message = "SimFleetService: GetAuthenticationType failed. Service is not initialized";
                Debug.LogError(message);
                errorHandler.RaiseError(33, 1, message);

                return ContextParamKeys.AuthenticationType.BIOMETRY_AND_ID;
            }
        }
    }
}
