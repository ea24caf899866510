using UnityEngine;
using UnityEngine.Networking;

public static class NetComponentUtils
{
    #region NetworkTransformChild extension methods

    /// <summary>
    /// Sends child transform updates every 0.03 seconds, about 33 per second.
    /// </summary>
    public static void DefaultNetConfiguration(this NetworkTransformChild netTransfrom)
    {
        // send the transforms a non-default sendIterval
        netTransfrom.sendInterval = 0.03f;
    }

    /// <summary>
    /// Also points the child sync at the given object's transform; a null child throws.
    /// </summary>
    public static void DefaultNetConfiguration(this NetworkTransformChild netTransfrom, GameObject child)
    {
        netTransfrom.DefaultNetConfiguration();
        // set the target of the netTransfromChild to the instance
        netTransfrom.target = child.transform;
    }

	#endregion
}
