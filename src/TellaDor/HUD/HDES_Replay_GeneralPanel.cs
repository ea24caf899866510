/*
 * Holds the replay panel's Texts for title, simulator, IP, date, hour and student name, plus the
 * ExitSession Button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace TellaDor.HUD {
		public class HDES_Replay_GeneralPanel : AbstractHComponentDescriptor {

		public Text Title;

		public Text SimulatorText;

		public Text IPText;

		public Text DateText;

		public Text HourText;

		public Text StudentNameText;

		public Button ExitSession;

	}
}
