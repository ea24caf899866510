/*
 * Describes one logic camera as an asset: which screen positions get a camera and how each may
 * override position, rotation, field of view and frustum, plus the layers to render, the audio
 * placement and the antialiasing. NumberOfCameras is derived from the screen entries. The two
 * effects properties search the layer list for the first entry typed EFFECTS.
 */
using System;
using System.Collections.Generic;
using TellaDor.Services.AWSCamera;
using TellaDor.Services;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine;

namespace TellaDor.Services
{
/// Model data class for camera setup.
public class LogicCameraSetting : ScriptableObject
{
    public string Id;

	/// Defines the number of cameras that are needed
    public int NumberOfCameras { get { return ScreenConfigurations.Count; } }

	/// Unique camera type identifier
	public LOGIC_CAMERAS CameraType;

    public bool IsGlobalViewport;

    /// <summary>
    /// The inspector limits this to 20 to 300, and the default is 180.
    /// </summary>
    [UnityEngine.Range(20f, 300f)]
    public int FieldOfView = 180;

    public bool IncludeAudioSource;

    [Header("PostPro Configuration")]
    public AntialiasingConfiguration AntialiasingConfig;

    /// Define the screen positions where cameras should be connected.
    [ElementTitle("Location")]
    public List<CameraScreenConfiguration> ScreenConfigurations = new List<CameraScreenConfiguration>();

    [Serializable]
    public struct CameraScreenConfiguration
    {
        [SerializeField]public ScreenConfiguration.ScreenPosition Location;

        [SerializeField]public bool overridePosition;
        [SerializeField]public Vector3 positionTransform;

        [SerializeField]public bool overrideRotation;
        [SerializeField]public Vector3 rotation;

        [SerializeField]public bool overrideFOV;
        [SerializeField]public float FOV;

        /// <summary>
        /// One flag gates both frustum values, so horizontal and vertical are overridden together.
        /// </summary>
        [SerializeField]public bool overrideFrustum;
        [SerializeField]public float horizontalFrustum;
        [SerializeField]public float verticalFrustum;
    }

    /// Define the layer configuration
    public List<CameraLayerNumberCameras> CameraLayersWithNumber = new List<CameraLayerNumberCameras>();

    [Serializable]
    public struct CameraLayerNumberCameras
    {
        public LogicCameraLayer layer;
        public int numberOfCameras;
        /// <summary>
        /// These entries are what the effects properties below search; numberOfCameras is read back
        /// only for the effects entry.
        /// </summary>
        public List<ScreenConfiguration.ScreenPosition> positionsToOverride;
        public string tag;
    }

    public ScreenConfiguration.ScreenPosition AudioSourcePosition;


    public int EffectsLayerIndex
    {
        get
        {
            // Returns the index of the first entry whose layer is typed EFFECTS, or -1; for layers
            // typed other, EFFECTS, EFFECTS it returns 1. Each entry checked before a match needs
            // its layer assigned, since a null layer throws here.
            if (CameraLayersWithNumber.Count == 0) return -1;
            for (int i = 0; i < CameraLayersWithNumber.Count; ++i)
            {
                if (CameraLayersWithNumber[i].layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.EFFECTS)
                {
                    return i;
                }
            }

            return -1;
        }
    }
    public int EffectsLayerNumberOfCameras
    {
        get
        {
            // Uses the same first-match search as EffectsLayerIndex, so both properties describe
            // the same entry; -1 means there is no effects layer, not zero cameras.
            for (int i = 0; i < CameraLayersWithNumber.Count; ++i)
            {
                if (CameraLayersWithNumber[i].layer.LayerType == LOGIC_CAMERA_LAYER_TYPE.EFFECTS)
                {
                    return CameraLayersWithNumber[i].numberOfCameras;
                }
            }

            return -1;
        }
    }




    public override string ToString()
	{
		// Only Id and FieldOfView appear, so two settings that differ elsewhere print alike.
		return $"[LogicCameraSetting: Id={Id}, FieldOfView={FieldOfView}]";
	}

	[Serializable]
	public struct AntialiasingConfiguration
	{
		public PostProcessLayer.Antialiasing antiAliasingMode;
		public FastApproximateAntialiasing FastApproximateAntialiasing;
		public SubpixelMorphologicalAntialiasing SubpixelMorphologicalAntialiasing;
		public TemporalAntialiasing TemporalAntialiasing;
	}

}
}
