/*
 * Asset holding the antialiasing mode chosen for a post-processing layer.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;


public class PostProcessLayerSettings : ScriptableObject
{
    public PostProcessLayer.Antialiasing Antialiasing;
}
