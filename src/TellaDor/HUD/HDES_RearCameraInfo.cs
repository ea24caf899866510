/*
 * Holds a list of rear camera frames. Each entry is a serializable struct with a frame
 * RectTransform, a RawImage and a monitor index that defaults to 0, the same layout as
 * ForkFrameInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_RearCameraInfo : AbstractHComponentDescriptor {

		[Header("Fork Frames Images")]
		public List<CameraFrameInfo> RearCameraFramesImages;

		[Serializable]
		public struct CameraFrameInfo {
			public RectTransform ForkFrame;
			public RawImage ForkCameraImage;
			public int MonitorIndex;
		}
	}
}
