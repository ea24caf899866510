/*
 * During replay, reattaches this object to the graphic vehicle whose RegistrableIdentity
 * InstanceID matches the id stored as default data. If the replay service has no GraphicVehicles
 * list yet, the lookup waits for the service's OnGraphicVehicleReplay event and runs once. Play
 * does nothing because the frames carry no data.
 */
using System.IO;
using TellaDor.Services.Registry;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay
{
    public class ReplayAttachToGraphicVehiclePlayer : ReplayBasePlayer<ReplayEmptyData>
    {

        [Inject]
        private ISceneReplayService _replayService;

        private int _vehicleId;

        public override void InitPlayer()
        {
        }

        public override void LoadDefaultData(BinaryReader reader)
        {
            _vehicleId = reader.ReadInt32();
            GraphicVehicleReady();
        }

        private void GraphicVehicleReady()
        {
            if (ObjectUtil.IsNull(_replayService.GraphicVehicles))
            {
                _replayService.OnGraphicVehicleReplay += OnGraphicVehicleReplay;
                return;
            }

            AttachToGraphicVehicle();
        }

        private void OnGraphicVehicleReplay()
        {
            // Unsubscribes before attaching, so a later raising of the event does not attach
            // again.
            _replayService.OnGraphicVehicleReplay -= OnGraphicVehicleReplay;
            AttachToGraphicVehicle();
        }

        private void AttachToGraphicVehicle()
        {
            var graphicVehicle = _replayService.GraphicVehicles.Find(s => s.GetComponent<RegistrableIdentity>().InstanceID.Equals(_vehicleId));
            // If no vehicle matches the id, the object stays where it is.
            if (ObjectUtil.IsNull(graphicVehicle)) return;
            TransformUtils.AddChildAndResetItsLocalPositionAndRotation(graphicVehicle.transform, transform);
        }

        protected override void DoDestroy()
        {

        }

        public override void Play(int index)
        {

        }
    }
}
