/*
 * Turns the VR configuration flags into a running XR setup. The constructor loads the XR device on
 * the injected coroutine service, and GlobalInitialization later runs a second coroutine that
 * creates the tracked-devices debug object before announcing readiness. Calibration lives in two
 * maps keyed by piece, which are refilled from a semicolon-separated file on each load and read by
 * the two getters. The debug object follows the parent given to SetDebugCenter.
 */
using TellaDor.Configuration;
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.XR;
using Valve.VR;

namespace TellaDor.Services.VR
{
    public class GlobalVRService : IGlobalVRService
    {
        private IConfiguration _configuration;

        private ICoroutineService _coroutine;

        public string ServiceName { get; private set; }
        public bool IsServiceReady { get; private set; }
        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        private GameObject _debugVr;
        private Transform _debugVrPosition;
        private GameObject _rootTrackedDevices;

        public bool VREnabled { get; private set; }

        private Dictionary<CalibrableObject.CalibrablePiece, Vector3> _calibratedPositions = new Dictionary<CalibrableObject.CalibrablePiece, Vector3>();
        private Dictionary<CalibrableObject.CalibrablePiece, Vector3> _calibratedRotations = new Dictionary<CalibrableObject.CalibrablePiece, Vector3>();
        
        public GlobalVRService(IConfiguration configuration, ICoroutineService coroutine)
        {
            _configuration = configuration;
          
            // A missing key leaves VREnabled false, so VR is opt-in; any non-zero value turns it
            // on.
            if (_configuration.TryGetValue("Configuration_Uses_VR", out int iUsesVr))
            {
                VREnabled = iUsesVr != 0;
            }
        
            // With VR off nothing else is set up: no coroutine service is stored and no
            // tracked-devices root exists, so GlobalInitialization checks VREnabled before using
            // either.
            if (!VREnabled)
            {
                XRSettings.enabled = false;
                return;
            }
        
            _coroutine = coroutine;
            _rootTrackedDevices = GameObject.Instantiate(Resources.Load<GameObject>("TrackedDevicesRoot"));
            GameObject.DontDestroyOnLoad(_rootTrackedDevices);
            _coroutine.StartCoroutine(this, InitVR());
        }

        private IEnumerator<float> InitVR()
        {
            XRSettings.LoadDeviceByName(GetVRDevice());
            // The device chosen by LoadDeviceByName takes effect on a later frame, so XR is
            // enabled only after one frame's wait.
            yield return CoroutineUtils.WaitForTheNextFrame();
            XRSettings.enabled = true;
        
            SetVRResolution();
        
            // Quality level 0 when a device is actually present, otherwise level 1.
            QualitySettings.SetQualityLevel(XRUtils.DeviceIsPresent() ? 0 : 1);
        }

        public void GlobalInitialization()
        {
            if (!VREnabled)
            {
                IsServiceReady = true;
                OnServiceReady?.Invoke(this);
                return;
            }
            _coroutine.StartCoroutine(this, Initialize());
            
        }
        
        private IEnumerator<float> Initialize()
        {
            // The debug object is created only here, so DebugBaseStations and SetDebugCenter need
            // this coroutine to have run.
            _debugVr = GameObject.Instantiate(Resources.Load<GameObject>("TrackedDevices"));
            
            SteamVR.settings.trackingSpace = ETrackingUniverseOrigin.TrackingUniverseSeated;
            
            yield return CoroutineUtils.WaitForSeconds(0.5f);
            DebugBaseStations(false);
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Falls back to "OpenVR" when reading the key throws. A key that is simply missing also
        /// falls back to "OpenVR".
        /// </summary>
        private string GetVRDevice()
        {
            var device = "OpenVR";
            try
            {
                if (!_configuration.TryGetValue("Configuration_VR_Device", out device))
                {
                    device = "OpenVR";
                }
            }
            catch (Exception)
            {
                device = "OpenVR";
            }
            return device;
        }
        
        private void SetVRResolution()
        {
            // Each configured side replaces only itself, so X 2160 without Y gives width 2160 at
            // the current height; if reading either key throws, both sides revert to the current
            // resolution.
            var resolution = Screen.currentResolution;
            try
            {
                if (_configuration.TryGetValue("Configuration_VR_Resolution_X", out int d))
                {
                    resolution.width = d;
                }
                if (_configuration.TryGetValue("Configuration_VR_Resolution_Y", out d))
                {
                    resolution.height = d;
                }
            }
            catch (Exception)
            {
                resolution = Screen.currentResolution;
            }
            Screen.SetResolution(resolution.width, resolution.height, Screen.fullScreen);
        }

        public void LoadCalibration()
        {
            LoadCalibratedValues("");
        }
        
        public void LoadCalibration(string vehicle)
        {
            LoadCalibratedValues(vehicle);
        }

        private void LoadCalibratedValues(string vehicle = "")
        {
            _calibratedPositions.Clear();
            _calibratedRotations.Clear();

            // An empty vehicle reads calibration.vrc and a vehicle named truck reads
            // truck_calibration.vrc, both in the Temp folder beside the data path.
            var fileName = vehicle == string.Empty ? "calibration.vrc" : vehicle + "_calibration.vrc";
            
            // With no file both maps stay empty, so the getters return INVALID_POSITION for every
            // piece.
            if (!File.Exists($"{Application.dataPath}/../Temp/{fileName}"))
            {
                return;
            }

            using (var reader = new StreamReader($"{Application.dataPath}/../Temp/{fileName}"))
            {
                while (!reader.EndOfStream)
                {
                    // Fields are piece, position x, y, z, then rotation x, y, z:
                    // 3;0.1;1.2;0.5;0;90;0 gives piece 3 position (0.1, 1.2, 0.5) and rotation (0,
                    // 90, 0). A repeated piece keeps its last line, and a short line or an
                    // unparsable number throws out of the method.
                    var line = reader.ReadLine().Split(';');
                    _calibratedPositions[(CalibrableObject.CalibrablePiece) int.Parse(line[0])] = new Vector3(float.Parse(line[1]), float.Parse(line[2]), float.Parse(line[3]));
                    _calibratedRotations[(CalibrableObject.CalibrablePiece) int.Parse(line[0])] = new Vector3(float.Parse(line[4]), float.Parse(line[5]), float.Parse(line[6]));
                }
            }
        }
        
        public bool UsesLeapMotion()
        {
            return ConfigUsesLeapMotion();
        }

        public bool IsVR()
        {
            return XRUtils.DeviceIsPresent();
        }

        public void DebugBaseStations(bool debug)
        {
            // Any exception, such as one raised because the debug object does not exist yet, is
            // discarded.
            try
            {
                // When a center has been set, the debug object is re-parented under it and its
                // local transform is reset before its visibility changes.
                if (_debugVrPosition != null)
                {
                    _debugVr.transform.parent = _debugVrPosition;
                    _debugVr.transform.ResetLocalTransform();
                }

                _debugVr.SetActive(debug);
            }  
            catch 
            {
            }
        }

        public void SetDebugCenter(Transform parent)
        {
            // A null parent returns the debug object to the tracked-devices root and, because the
            // flag passed below is then false, hides it; a real parent keeps its current
            // visibility.
            _debugVrPosition = (parent == null) ? _rootTrackedDevices.transform : parent;
            DebugBaseStations(parent != null && _debugVr.activeInHierarchy);
        }

        public Vector3 GetCalibratedPosition(CalibrableObject.CalibrablePiece piece)
        {
            // Pieces absent from the loaded file yield the INVALID_POSITION sentinel; the rotation
            // getter returns the same sentinel.
            return _calibratedPositions.ContainsKey(piece) ? _calibratedPositions[piece] : CalibrableObject.INVALID_POSITION;
        }
        
        public Vector3 GetCalibratedRotation(CalibrableObject.CalibrablePiece piece)
        {
            return _calibratedRotations.ContainsKey(piece) ? _calibratedRotations[piece] : CalibrableObject.INVALID_POSITION;
        }

        private bool ConfigUsesLeapMotion()
        {
            bool usesLeap = false;
            
            if (_configuration.TryGetValue("Configuration_Uses_LeapMotion", out int iUseLeap))
            {
                usesLeap = iUseLeap != 0 ? true : false;
            }
            return usesLeap;
        }
    }
}
