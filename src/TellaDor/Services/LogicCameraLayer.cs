using UnityEngine;

namespace TellaDor.Services
{
/// Logic camera layer asset. This script allows configuring specific layers to be attached to the logic camera.
public class LogicCameraLayer : ScriptableObject
{
    public string Id;
    public LOGIC_CAMERA_LAYER_TYPE LayerType;

    public CameraClearFlags ClearFlags;
    public LayerMask LayersToRender;

    public bool FlareLayer;
    public bool SMAA;
    public RenderingPath RenderingPath;
}
}
