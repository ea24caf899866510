/*
 * Writes into the replay header the RegistrableIdentity instance ids of the main vehicle's 3D
 * model and each trailer's model. ReplayGraphicVehiclePlayer turns these back into objects. No
 * frame data is recorded: DoRecord is empty and HasToRecord is true only on the first frame.
 * OnRemoteVehicle rebuilds the id list with the remote motor vehicle's graphic added at the end.
 * It flushes the writer, writes the recorder ID, and then writes the count and ids in the same
 * layout as the header.
 */
using System.Collections.Generic;
using TellaDor.Services.Registry;
using UnityEngine;
using VehicleDynamics;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayGraphicVehicleRecorder : ReplayBaseRecorder
    {
        [Inject]
        private IVehicleService _vehicleService;
        /// <summary>
        /// Instance ids in write order. The main vehicle comes first, then trailers in the order
        /// _vehicleService.Trailers yields them.
        /// </summary>
        private List<int> GraphicVehicles = new List<int>();

        public override RecorderID ID
        {
            get
            {
                return RecorderID.GRAPHIC_VEHICLE;
            }
        }

        protected override void Init()
        {
        }

        private void OnRemoteVehicle()
        {
            // The list is cleared first so that ids from earlier calls are not written twice.
            GraphicVehicles.Clear();
            GraphicVehicles.Add(_vehicleService.MainVehicle.Model3D.GetComponent<RegistrableIdentity>().InstanceID);
            foreach (var trailer in _vehicleService.Trailers)
            {
                GraphicVehicles.Add(trailer.Model3D.GetComponent<RegistrableIdentity>().InstanceID);
            }
            GraphicVehicles.Add(_vehicleService.RemoteMotorVehicle.GraphicVehicle.GetComponent<RegistrableIdentity>().InstanceID);

            // Flush comes before WriteID so that any buffered data is written out before this
            // block starts.
            Writer.Flush();
            WriteID();
            // The count is written before the ids because the player reads the count first to know
            // how many ids follow.
            Writer.Write(GraphicVehicles.Count);
            foreach (var vehicle in GraphicVehicles)
            {
                Writer.Write(vehicle);
            }
        }

        protected override void WriteDefaultData()
        {
            // The main vehicle's id goes first, and the player passes the first entry to the
            // environment components.
            GraphicVehicles.Add(_vehicleService.MainVehicle.Model3D.GetComponent<RegistrableIdentity>().InstanceID);
            foreach (var trailer in _vehicleService.Trailers)
            {
                GraphicVehicles.Add(trailer.Model3D.GetComponent<RegistrableIdentity>().InstanceID);
            }

            // Writes the count as a 32-bit int, matching the player's ReadInt32.
            Writer.Write(GraphicVehicles.Count);
            foreach (var vehicle in GraphicVehicles)
            {
                Writer.Write(vehicle);
            }
        }

        protected override void DoRecord()
        {
        }

        protected override bool HasToRecord()
        {
            // Only the first frame is ever requested, and DoRecord writes nothing then.
            return FirstFrame;
        }

        public override bool ShouldAddRecorder()
        {
            return ObjectUtil.IsNotNull(GetComponent<ReplayServicesDescriptor>());
        }

        public override void DefaultConfiguration()
        {
            base.DefaultConfiguration();

            // Overrides the base rate for this recorder.
            Rate = 8;
        }

        protected override void Dispose()
        {
            GraphicVehicles.Clear();
            GraphicVehicles = null;
        }
    }
}
