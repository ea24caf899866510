/*
 * Holds webcam display widgets: a RawImage, an Image, on and off controls, an info Text and a
 * PlayVLC reference.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_PI_Webcam : AbstractHComponentDescriptor {

		public RawImage webcamImage;

		public Image foscamImage;

		public Button buttonOff;

		public Image buttonOn;

		public Text infoText;

		public PlayVLC PlayVlc;
	}
}
