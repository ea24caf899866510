/*
 * Provides a debug window for lining up VR cockpit pieces with one tracked controller and saving
 * the result to disk. Detection turns on the base-station debug view, and a polling coroutine
 * refreshes the list of ControllerChecker objects every half second. A calibration button starts
 * the Calibrate coroutine, which checks that exactly one controller is present, waits for a
 * confirm press, then moves or rotates the chosen CalibrableObject each frame relative to the
 * controller. Each session first records the piece's world pose so Restore can undo it. The
 * isCalibrating flag is shared by the GUI and the coroutine and decides which buttons are drawn.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Rewired;
using TellaDor.Services;
using TellaDor.Services.VR;
using UnityEngine;
using UnityEngine.XR;
using Zenject;

namespace FENVENIA.PerformanceDebugger.Windows
{
    public class VRCalibrationWindow : BaseWindow
    {
        /// <summary>
        /// World position and rotation of a piece, taken just before a calibration session edits
        /// it; RestoreCalibration writes them back. The save methods write local pose instead, so
        /// these values are never what ends up in a file.
        /// </summary>
        private struct CalibrationOrigin
        {
            public CalibrableObject go;
            public Vector3 originalPos;
            public Quaternion originalRot;
            public CalibrationOrigin(CalibrableObject go, Vector3 opos, Quaternion orot)
            {
                this.go = go;
                this.originalPos = opos;
                this.originalRot = orot;
            }
        }
        /// <summary>
        /// Column delimiter for saved calibration lines; every value in a line, piece id first, is
        /// joined with it.
        /// </summary>
        public const char SEPARATOR = ';';

        private Vector2 scroll = Vector2.zero;
        private Vector2 size = new(250f, 280f);

        private string controllersInfo = string.Empty;
        private string instructions = string.Empty;
        private string moreInstructions = string.Empty;

        [Inject]
        private IGlobalVRService globalVrService;

        [Inject]
        private IContextService _contextService;

        /// <summary>
        /// isDetecting controls both whether PrintWindow shows the piece buttons and whether
        /// UpdateControllers refreshes the controller list.
        /// </summary>
        private bool isDetecting = false;
        /// <summary>
        /// StartCalibration sets this before the coroutine runs, so the GUI switches to the Stop
        /// button in the same frame; the coroutine clears it on confirm to leave its edit loop.
        /// </summary>
        private bool isCalibrating = false;
        /// <summary>
        /// isMoving and isRotating mark that a reference pose was taken for the current press; they
        /// reset on release so the next press takes a fresh reference.
        /// </summary>
        private bool isMoving = false;
        private bool isRotating = false;

        private ControllerChecker activeController;

        /// <summary>
        /// Only UpdateControllers fills this list. Calibrate reads whatever the last poll found, so
        /// the list can be up to half a second behind the scene.
        /// </summary>
        private List<ControllerChecker> controllers = new();
        private Coroutine updateControllersCoroutine;

        /// <summary>
        /// Snapshot taken in DoStart; Calibrate cannot find pieces created after that.
        /// </summary>
        private List<CalibrableObject> _calibrableObjects;
        /// <summary>
        /// Gets one entry per confirmed calibration session, so a piece calibrated twice has two
        /// entries.
        /// </summary>
        private List<CalibrationOrigin> originPositions = new();

        protected override Vector2 WindowSize()
        {
            return size;
        }

        private void ResetHeadPosition()
        {
            // Recenter tracking space
            InputTracking.Recenter();
            // Set tracking space to stationary, so no more automatic resets issued on tracking space
            // type changes
            XRDevice.SetTrackingSpaceType(TrackingSpaceType.Stationary);
        }

        /// <summary>
        /// Draws one of two modes. When not calibrating, it shows the piece buttons (only while
        /// detecting), Save, and Restore when there is history; while calibrating, it shows only a
        /// Stop button. Each button group sets its own background colour, and the colour is set
        /// back from bkpColor afterwards.
        /// </summary>
        protected override void PrintWindow()
        {
            scroll = GUILayout.BeginScrollView(scroll);

            GUILayout.BeginHorizontal();
            Color bkpColor = GUI.backgroundColor;
            Color customColor1 = Color.green;
            Color customColor2 = Color.red;

            GUI.backgroundColor = customColor1;
            if (GUILayout.Button("Detect/Show"))
            {
                StartDetecting();
            }
            GUI.backgroundColor = customColor2;
            if (GUILayout.Button("Stop/Hide"))
            {
                StopDetecting();
            }

            GUILayout.EndHorizontal();

            GUI.backgroundColor = Color.blue;
            GUILayout.BeginHorizontal();
            if (GUILayout.Button("Reset Head Position"))
            {
                ResetHeadPosition();
            }
            GUILayout.EndHorizontal();

            GUI.backgroundColor = bkpColor;

            GUILayout.Label(controllersInfo);

            if (instructions != "")
            {
                GUILayout.Label(instructions);
            }
            if (moreInstructions != "")
            {
                GUILayout.Label(moreInstructions);
            }

            if (!isCalibrating)
            {
                GUILayout.BeginVertical();
                if (isDetecting)
                {
                    if (GUILayout.Button("Calibrate Steering Wheel"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.Wheel);
                    }
                    if (GUILayout.Button("Calibrate Handlers"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.Handlers);
                    }
                    if (GUILayout.Button("Calibrate LeftThrone"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.LeftThrone);
                    }
                    if (GUILayout.Button("Calibrate RightThrone"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.RightThrone);
                    }
                    if (GUILayout.Button("Calibrate Parking Brake"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.ParkingBrake);
                    }
                    if (GUILayout.Button("Calibrate Seat"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.Seat);
                    }
                    if (GUILayout.Button("Calibrate PedalLevers"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.PedalLevers);
                    }
                    if (GUILayout.Button("Calibrate Vehicle Dashboard"))
                    {
                        StartCalibration(CalibrableObject.CalibrablePiece.VehicleDashboard);
                    }
                }
                GUILayout.Space(10f);
                GUI.backgroundColor = customColor1;

                if (GUILayout.Button("Save Current Calibration"))
                {
                    // Saving uses a VRCalibrationSettings in the scene when there is one, which
                    // supplies the object list and the file-name suffix; without one, every
                    // CalibrableObject in the scene is written.
                    VRCalibrationSettings settings = GameObject.FindObjectOfType<VRCalibrationSettings>();
                    if(ObjectUtil.IsNotNull(settings))
                        SaveCalibrationWithSettings(settings);
                    else
                        SaveCalibration();
                }
                GUI.backgroundColor = customColor2;
                // Restore is offered only after at least one session has recorded an origin.
                if (originPositions.Count > 0)
                {
                    if (GUILayout.Button("Restore Original Positions"))
                    {
                        RestoreCalibration();
                    }
                }
                GUILayout.EndVertical();
                GUI.backgroundColor = bkpColor;
            }
            else
            {
                GUI.backgroundColor = customColor2;
                if (GUILayout.Button("Stop Calibration"))
                {
                    StopCalibration();
                }
                GUI.backgroundColor = bkpColor;
            }

            GUILayout.EndScrollView();
        }

        private void StartDetecting()
        {
            isDetecting = true;
            globalVrService.DebugBaseStations(true);                        
        }

        private void StopDetecting()
        {
            isDetecting = false;
            globalVrService.DebugBaseStations(false);
        }

        /// <summary>
        /// Ignored while a session runs, so only one piece is edited at a time.
        /// </summary>
        private void StartCalibration(CalibrableObject.CalibrablePiece piece)
        {
            if (isCalibrating == true)
                return;

            isCalibrating = true;
            StartCoroutine(Calibrate(piece));
        }

        /// <summary>
        /// Called both by the Stop button and by Calibrate when it finishes or fails.
        /// </summary>
        private void StopCalibration()
        {
            instructions = string.Empty;
            moreInstructions = string.Empty;

            isCalibrating = false;
            isMoving = false;
            isRotating = false;

            // This also stops the UpdateControllers poll, which is why the poll is started again
            // right after. When called from inside Calibrate, it ends that coroutine too.
            StopAllCoroutines();

            StartCoroutine(UpdateControllers());
        }

        /// <summary>
        /// Runs for as long as the window is open. On each half-second tick it either replaces the
        /// controller list with every ControllerChecker found, or, when detection is off, reports
        /// that and blanks moreInstructions.
        /// </summary>
        private IEnumerator UpdateControllers()
        {
            while (true)
            {
                if (isDetecting)
                {
                    controllers = GameObject.FindObjectsOfType<ControllerChecker>().ToList();
                    controllersInfo = "Detecting controllers: " + controllers.Count + " detected";
                }
                else
                {
                    controllersInfo = "NOT detecting controllers";
                    moreInstructions = string.Empty;
                }

                yield return new WaitForSeconds(0.5f);
            }
        }

        /// <summary>
        /// Runs a session for one piece. On each failure it shows an error for two seconds, then
        /// ends through StopCalibration.
        /// </summary>
        private IEnumerator Calibrate(CalibrableObject.CalibrablePiece piece)
        {
            activeController = null;

            CalibrableObject c_obj = _calibrableObjects.Find((o) => { return o.piece == piece; });

            if (c_obj == null)
            {
                instructions = "Error: No calibrable piece with that name " + piece;
                yield return new WaitForSeconds(2f);
                StopCalibration();
                yield break;
            }

            // Exactly one controller is required because the session takes its input from
            // controllers[0] without asking the user to choose.
            if (controllers.Count != 1)
            {
                instructions = "Error: There are " + controllers.Count + " controllers connected. There must be only one.";
                yield return new WaitForSeconds(2f);
                StopCalibration();
                yield break;
            }

            activeController = controllers[0];

            // A destroyed Unity object compares equal to null, so this catches a controller
            // removed since the last poll.
            if (activeController == null)
            {
                instructions = "Error: Cannot find the pressed controller. Try with another one.";
                yield return new WaitForSeconds(2f);
                StopCalibration();
                yield break;
            }
           
            instructions = "Press the A or X button to start calibrating this piece";
            // Waits for A/X or the app menu button while animating a row of dots; once the row
            // passes 20 characters it is cleared, so it cycles between 1 and 21 dots.
            while (!activeController.appmenuPressed && !activeController.AorXPressed)
            {
                if ((moreInstructions.Length > 20))
                    moreInstructions = string.Empty;
                moreInstructions += ".";
                yield return null;
            }
            moreInstructions = "Release the A or X button to continue";
            // Waits for release. Otherwise the same held press would trigger the confirm check in
            // the edit loop on its first frame and end the session at once.
            while (activeController.appmenuPressed || activeController.AorXPressed)
                yield return null;

            isCalibrating = true;
            // The origin is recorded before any edit, in world space.
            originPositions.Add(new CalibrationOrigin(c_obj, c_obj.transform.position, c_obj.transform.rotation));

            instructions = "Press TRIGGER to translate the piece. Press B or Y to rotate it.";

            Vector3 startPosition = new Vector3();
            Vector3 controllerGAPosition = new Vector3();

            Vector3 startRotationV3 = new Vector3();
            Vector3 controllerGARotationV3 = new Vector3();

            // Edit loop that runs once per frame; it ends when A/X or the app menu button is
            // pressed, or when the controller is gone.
            while (isCalibrating && activeController != null)
            {
                // On the first frame of a trigger press, the controller and piece positions are
                // stored as references; while the trigger is held, the piece moves by the
                // controller's offset from that reference.
                if (!isMoving && activeController.triggerPressed)
                {
                    controllerGAPosition = activeController.transform.position;
                    startPosition = c_obj.transform.position;
                    isMoving = true;
                }
                if (!isRotating && (activeController.touchpadPressed || activeController.BorYPressed))
                {
                    controllerGARotationV3 = activeController.transform.rotation.eulerAngles;
                    startRotationV3 = c_obj.transform.rotation.eulerAngles;
                    isRotating = true;
                }

                // A set Lock flag becomes 1, so Vector3.Scale keeps only the locked components,
                // which are then subtracted. For example, a displacement of (0.2, 0.1, -0.3) with
                // only LockTranslateY set gives a lockedDisplacement of (0, 0.1, 0) and a net move
                // of (0.2, 0, -0.3).
                Vector3 includedAxisesForTranslate = new Vector3(c_obj.LockTranslateX ? 1f : 0f, c_obj.LockTranslateY ? 1f : 0f, c_obj.LockTranslateZ ? 1f : 0f);
                Vector3 includedAxisesForRotate = new Vector3(c_obj.LockRotateX ? 1f : 0f, c_obj.LockRotateY ? 1f : 0f, c_obj.LockRotateZ ? 1f : 0f);

                if (activeController.triggerPressed)
                {
                    Vector3 displacement = activeController.transform.position - controllerGAPosition;
                    Vector3 lockedDisplacement = Vector3.Scale(displacement, includedAxisesForTranslate);
                    c_obj.transform.position = startPosition + displacement - lockedDisplacement;
                    moreInstructions = "Displacement: " + (displacement - lockedDisplacement);
                }
                else
                {
                    isMoving = false;
                }

                if (activeController.touchpadPressed || activeController.BorYPressed)
                {
                    // Rotation works the same way on Euler angles: the controller's change in
                    // Euler angles since the press, minus the locked axes, is added to the piece's
                    // starting Euler angles.
                    Vector3 dRotationV3 = activeController.transform.rotation.eulerAngles - controllerGARotationV3;
                    Vector3 lockedRotationV3 = Vector3.Scale(dRotationV3, includedAxisesForRotate);

                    c_obj.transform.rotation = Quaternion.Euler(startRotationV3 + dRotationV3 - lockedRotationV3);
                    moreInstructions = "Rotation: " + (dRotationV3 - lockedRotationV3);
                }
                else
                {
                    isRotating = false;
                }

                // Confirm ends the loop at the next check; any translation or rotation applied in
                // this frame is kept.
                if (activeController.appmenuPressed || activeController.AorXPressed)
                {
                    isCalibrating = false;
                }

                yield return null;
            }
            StopCalibration();
            yield break;
        }

        /// <summary>
        /// Writes the calibration of every CalibrableObject found in scene, in a file named 'calibration.vrc'.
        /// This file will be found in the Temp folder next to the data folder.
        /// </summary>
        private void SaveCalibration()
        {
            // Each line holds the piece enum as an int, then local position x, y and z, then local
            // Euler angles x, y and z, all joined by SEPARATOR. Because append is false, an
            // existing file is overwritten.
            CalibrableObject[] calibrableObjects = GameObject.FindObjectsOfType<CalibrableObject>();
            string filename = "calibration.vrc";

            string vehicleType;
            // When the context has a VEHICLE_TYPE parameter, its value goes in front of the file
            // name; for example, the value A gives A_calibration.vrc.
            if(_contextService.ModifiedExerciseParameteres.TryGetValue("VEHICLE_TYPE", out vehicleType))
            {
                filename = vehicleType + "_calibration.vrc";
            }
            
            using (StreamWriter outputFile = new StreamWriter(Application.dataPath + "/../Temp/" + filename, false))
            {
                foreach (CalibrableObject c in calibrableObjects)
                {
                    string calibration = "" + ((int)c.piece) + SEPARATOR +
                                         "" + c.transform.localPosition.x + SEPARATOR +
                                         "" + c.transform.localPosition.y + SEPARATOR +
                                         "" + c.transform.localPosition.z + SEPARATOR +

                                         "" + c.transform.localRotation.eulerAngles.x + SEPARATOR +
                                         "" + c.transform.localRotation.eulerAngles.y + SEPARATOR +
                                         "" + c.transform.localRotation.eulerAngles.z;

                    outputFile.WriteLine(calibration);
                }
            }
        }

        /// <summary>
        /// Writes the calibration of every Calibrable object found in scene, in a file named 'calibration%s.vrc', based on VRCalibrationSettings parameters.
        /// This file will be found in the Temp folder next to the data folder.
        /// </summary>
        private void SaveCalibrationWithSettings(VRCalibrationSettings settings)
        {
            // Writes the same line format twice: first to a name with settings.nameAdditionToFile
            // inserted, then to plain calibration.vrc. Both files are overwritten.
            CalibrableObject[] calibrableObjects = settings.calibrableObjects;

            string filename = "calibration" + settings.nameAdditionToFile + ".vrc";
            using (StreamWriter outputFile = new StreamWriter(Application.dataPath + "/../Temp/" + filename, false))
            {
                foreach (CalibrableObject c in calibrableObjects)
                {
                    string calibration = "" + ((int)c.piece) + SEPARATOR +
                                         "" + c.transform.localPosition.x + SEPARATOR +
                                         "" + c.transform.localPosition.y + SEPARATOR +
                                         "" + c.transform.localPosition.z + SEPARATOR +

                                         "" + c.transform.localRotation.eulerAngles.x + SEPARATOR +
                                         "" + c.transform.localRotation.eulerAngles.y + SEPARATOR +
                                         "" + c.transform.localRotation.eulerAngles.z;

                    outputFile.WriteLine(calibration);
                }
            }

            using (StreamWriter outputFile = new StreamWriter(Application.dataPath + "/../Temp/" + "calibration.vrc", false))
            {
                foreach (CalibrableObject c in calibrableObjects)
                {
                    string calibration = "" + ((int)c.piece) + SEPARATOR +
                                         "" + c.transform.localPosition.x + SEPARATOR +
                                         "" + c.transform.localPosition.y + SEPARATOR +
                                         "" + c.transform.localPosition.z + SEPARATOR +

                                         "" + c.transform.localRotation.eulerAngles.x + SEPARATOR +
                                         "" + c.transform.localRotation.eulerAngles.y + SEPARATOR +
                                         "" + c.transform.localRotation.eulerAngles.z;

                    outputFile.WriteLine(calibration);
                }
            }
        }

        /// <summary>
        /// Reset the original state in which the objects were before calibration.
        /// </summary>
        private void RestoreCalibration()
        {
            if (originPositions != null && originPositions.Count > 0)
            {
                // Walks from newest to oldest, so a piece with several entries ends at the pose
                // from its earliest session.
                for (int i = originPositions.Count - 1; i >= 0; i--)
                {
                    originPositions[i].go.transform.position = originPositions[i].originalPos;
                    originPositions[i].go.transform.rotation = originPositions[i].originalRot;
                }
                // The history is cleared afterwards, so a second restore has nothing to undo.
                originPositions.Clear();
            }
        }

        /// <summary>
        /// Starts polling, creates a new origin history, snapshots the pieces and turns detection
        /// on, so the window opens ready to calibrate.
        /// </summary>
        protected override void DoStart()
        {
            updateControllersCoroutine = StartCoroutine(UpdateControllers());
            originPositions = new List<CalibrationOrigin>();
            _calibrableObjects = new List<CalibrableObject>(GameObject.FindObjectsOfType<CalibrableObject>());
            StartDetecting();
        }

        /// <summary>
        /// Stops every coroutine, including any running session, without restoring poses, then
        /// drops both lists; DoStart rebuilds them.
        /// </summary>
        protected override void DoEnd()
        {
            StopAllCoroutines();
            StopDetecting();

            instructions = string.Empty;
            moreInstructions = string.Empty;
            isCalibrating = false;
            isMoving = false;
            isRotating = false;

            updateControllersCoroutine = null;
            instructions = string.Empty;
            moreInstructions = string.Empty;
            controllersInfo = string.Empty;

            originPositions.Clear();
            originPositions = null;
            _calibrableObjects.Clear();
            _calibrableObjects = null;
        }
    }
}
