/*
 * Handler signature taking a UnityEngine.Networking NetworkMessage.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace TellaDor.Services
{
    public delegate void NetPhysicsAction(NetworkMessage message);
}
