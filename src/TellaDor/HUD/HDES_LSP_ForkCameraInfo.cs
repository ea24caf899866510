/*
 * Holds a list of fork camera frames and a Text for tilt. Each list entry is a serializable struct
 * that pairs a frame, a camera image and a monitor index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_LSP_ForkCameraInfo : AbstractHComponentDescriptor {

		[Header("Fork Frames Images")]
		public List<ForkFrameInfo> ForkFramesImages;

		[Header("Tilt Info")]
		public Text TiltText;

		/// <summary>
		/// Serializable lets Unity show and save each entry's fields inside the list. MonitorIndex
		/// is 0 unless set.
		/// </summary>
		[Serializable]
		public struct ForkFrameInfo {
			public RectTransform ForkFrame;
			public RawImage ForkCameraImage;
			public int MonitorIndex;
		}
	}
}
