/*
 * Points this object's Canvas at a scene camera with a plane distance of 2, and NextCamera cycles
 * it through the cameras found in the scene.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace FENVENIA.PerformanceDebugger.VR
{
    public class PerformanceDebuggerVR : MonoBehaviour
    {
        void OnEnable()
        {
            Camera[] cames = FindObjectsOfType<Camera>();
            Canvas canvas = GetComponent<Canvas>();
            // Takes the first camera FindObjectsOfType returns; with no cameras in the scene, this
            // index throws.
            canvas.worldCamera = cames[0];
            canvas.planeDistance = 2;
        }

        public void NextCamera()
        {
            Canvas canvas = GetComponent<Canvas>();
            List<Camera> cames = FindObjectsOfType<Camera>().ToList();
            // IndexOf gives -1 when the canvas camera is not among them, which then advances to
            // index 0.
            int currentCam = cames.IndexOf(canvas.worldCamera);

            currentCam++;
            // Wraps around: with 3 cameras, index 2 becomes 3, equals Count and resets to 0, while
            // index 0 becomes 1.
            currentCam = currentCam == cames.Count ? 0 : currentCam++;

            canvas.worldCamera = cames[currentCam];
            canvas.planeDistance = 2;
        }
    }
}
