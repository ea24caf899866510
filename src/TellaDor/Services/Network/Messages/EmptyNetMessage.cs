/*
 * Carries no payload of its own, such as for the free route arrow settings request.
 */
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class EmptyNetMessage : BaseNetMessage
    {
        public EmptyNetMessage()
        {
        }
    }
}
