/*
 * Holds the login screen's Text labels, three buttons and two Images. Typing the buttons as
 * Selectable lets a Button or a Toggle be assigned to each.
 */
using UnityEngine;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public class HDES_LoginMenu : AbstractHComponentDescriptor
	{
		public Text warningTitle;

		public Text screenTitle;

		public Text statusInfoDownload;

		public Selectable loginButton;

		public Selectable configurationButton;

		public Selectable updateButton;

		public Image configurationImage;
		public Image timingImage;
	}

}
