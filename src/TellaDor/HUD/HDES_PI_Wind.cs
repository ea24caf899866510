/*
 * Holds four intensity-level and four direction Selectables, plus two RectTransforms. Selectable
 * accepts either a Button or a Toggle in each slot.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD {
		public class HDES_PI_Wind : AbstractHComponentDescriptor {

		public Selectable NoneLevelSelectable;

		public Selectable LowLevelSelectable;

		public Selectable ModerateLevelSelectable;

		public Selectable HighLevelSelectable;

		public Selectable FrontDirectionSelectable;

		public Selectable BackDirectionSelectable;

		public Selectable LeftDirectionSelectable;

		public Selectable RightDirectionSelectable;

		/// <summary>
		/// The direction and intensity are stored as RectTransforms rather than Images.
		/// </summary>
		public RectTransform WindDirectionRectTransform;

		public RectTransform WindIntensityRectTransform;

	}
}
