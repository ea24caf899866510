/*
 * When AddBehaviourToGameObject runs on an object carrying a PieceDescriptor, it removes that
 * object's NetworkTransform and then destroys itself, so such pieces end up with neither.
 */
using UnityEngine;
using UnityEngine.Networking;
using TellaDor.Services.Passengers;

public class PassengerPiecesSync :  NetAuthorityBehaviour
{
    protected override bool ShouldAddBehaviour()
    {
        return ObjectUtil.IsNotNull(GetComponent<PieceDescriptor>());
    }

    protected override void AddBehaviourToGameObject()
    {
        NetworkTransform myNetTransform = GetComponent<NetworkTransform>();
        if (ObjectUtil.IsNotNull(myNetTransform))
        {
            // Passing true lets DestroyImmediate also remove it from an asset.
            UnityEngine.Object.DestroyImmediate(myNetTransform, true);
        }
        UnityEngine.Object.DestroyImmediate(this);
    }

    protected override void DefaultConfiguration()
    {
        sendRate = 1;
    }
}
