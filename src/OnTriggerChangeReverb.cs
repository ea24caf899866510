/*
 * Sets the main vehicle's reverb by trigger zone. On every physics step in which a collider whose
 * attached rigidbody carries a VPVehicleController stays inside, it sends the room or container
 * auxiliary send at level 1 to the main vehicle's Model3D. The serialized type picks which send.
 */
using TellaDor.Services.Audio.Managers;
using TellaDor.Services;
using Zenject;
using TellaDor.Services.Audio;
using static TellaDor.Services.Audio.AudioConstants;
using VehicleDynamics;

public class OnTriggerChangeReverb : BaseAudioManager
{
    [UnityEngine.SerializeField]
    private T_Reverb type;

    [Inject]
    private IVehicleService vehicleService;

    void OnTriggerStay(UnityEngine.Collider i_other)
    {
        if (ObjectUtil.IsNull(vehicleService))
        {
            return;
        }
        if (ObjectUtil.IsNotNull(i_other.attachedRigidbody.GetComponent<VehiclePhysics.VPVehicleController>()))
        {
            // T_Reverb values other than Room and Container set nothing.
            switch (type)
            {
                case T_Reverb.Room:
                    SetAuxiliarySend(AuxiliarySends.Reverb_Room, 1f, vehicleService.MainVehicle.Model3D);
                    break;
                case T_Reverb.Container:
                    SetAuxiliarySend(AuxiliarySends.Reverb_Container, 1f, vehicleService.MainVehicle.Model3D);
                    break;
            }
        }
    }
}
