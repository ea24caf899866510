/*
 * Once Init is called, freezes rotation on every child Rigidbody if the object has a wheel loader,
 * dumper or excavator control. In every case, the component then removes itself.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

public class MQPseudoRigidbodySync : MonoBehaviour
{
    public void Init()
    {
        if(ObjectUtil.IsNull(GetComponent<WheelLoaderControl>()) && ObjectUtil.IsNull(GetComponent<DumperControl>()) && ObjectUtil.IsNull(GetComponent<ExcavatorControl>()))
        {
            Finish();
            return;
        }

        SwitchOff();
    }

    private void SwitchOff()
    {
        Rigidbody[] rbodies = GetComponentsInChildren<Rigidbody>();

        foreach(Rigidbody rbody in rbodies)
        {
            rbody.freezeRotation = true;
            // Assigning the flag replaces the whole constraint mask, which clears any position
            // freezes set earlier.
            rbody.constraints = RigidbodyConstraints.FreezeRotation;
        }

        Finish();
    }

    private void Finish()
    {
        Destroy(this);
    }
}
