/*
 * Declares a scene VR service that holds a settable index finger reference object.
 */
using UnityEngine;
using TellaDor.Services.WorkFlow;
using Zenject;

namespace TellaDor.Services.VR
{
    public interface ISceneVRService:ISceneService
    {
        GameObject FingerIndexRef { get; set; }
    }
}
