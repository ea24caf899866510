using UnityEngine;

namespace TellaDor.Services.Replay
{
    /// <summary>
    /// Class to describe the services for the replay mode
    /// </summary>
    public class ReplayServicesDescriptor : MonoBehaviour
    {
    }
}
