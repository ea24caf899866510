/*
 * A handler that receives a UnityEngine.Networking NetworkConnection.
 */
using UnityEngine.Networking;

namespace TellaDor.Services
{
    public delegate void ConnectionAction(NetworkConnection conn);
}
