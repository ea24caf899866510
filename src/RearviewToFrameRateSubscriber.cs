/*
 * Registers this camera with the frame-rate service, using the render priority of the rearview
 * configuration set matching the parent RearviewDescriptor's IdConfig, once both services report
 * ready and the descriptor is ready.
 */
using UnityEngine;
using Zenject;
using TellaDor.Services;
using TellaDor.Services.Network;

public class RearviewToFrameRateSubscriber : MonoBehaviour
{
    [Inject]
    IRearviewService rearviewService;

    [Inject]
    IFrameRateService frameRateService;

    bool rearview = false;
    bool framerate = false;

    RearviewDescriptor rwDescriptor;

    [Inject]
    private void PrepareToSubscribe()
    {
        rearviewService.OnServiceReady += CheckIfCanSubscribe;
        frameRateService.OnServiceReady += CheckIfCanSubscribe;
    }

    private void CheckIfCanSubscribe(IService service)
    {
        // Flags latch: once a service has reported, its flag stays true, so the two services may
        // become ready in either order.
        rearview = (service.ServiceName == rearviewService.ServiceName || rearview);
        framerate = (service.ServiceName == frameRateService.ServiceName || framerate);
        if (rearview && framerate)
        {
            Subscribe();
        }
    }

    private void Subscribe()
    {
        rwDescriptor = GetComponentInParent<RearviewDescriptor>();
        if(ObjectUtil.IsNull(rwDescriptor))
        {
            Debug.Log(gameObject.name + " checking " + gameObject.transform.parent.gameObject.name + " and rwDescriptor is null!!!");
            return;
        }
        if (rwDescriptor.IsCullingRearview) return;
        rwDescriptor.OnReady += ApplyRearview;
        // Subscribing before checking IsReady covers both cases: already ready runs ApplyRearview
        // at once, otherwise OnReady runs it later; ApplyRearview unsubscribes itself.
        if(rwDescriptor.IsReady)
        {
            ApplyRearview();
        }
    }

    private void ApplyRearview()
    {
        rwDescriptor.OnReady -= ApplyRearview;
        string configId = rwDescriptor.IdConfig;

        // The first set with a matching ConfigurationId wins; with no match the camera is not
        // registered.
        foreach(var set in rearviewService.GetConfigurations().SetsRearviews)
        {
            if(set.ConfigurationId == configId)
            {                
                frameRateService.SubscribeCamera(GetComponent<Camera>(), set.RenderPriority, rwDescriptor.rearviewRenderer);
                return;
            }
        }
    }

    void OnEnable()
    {
        var rearView = gameObject.GetComponent<Camera>().enabled;
    }
}
