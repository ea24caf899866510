/*
 * Base popup description held as a ScriptableObject. It holds the text, a button bit mask, the
 * accept, cancel and default signal names, and timing flags for timed or automatic closing. All
 * constructors chain back to the parameterless one, so every instance starts with "ACCEPT" as the
 * accept and default signals and "CANCEL" as the cancel signal, unless a later constructor
 * overrides them.
 */
using UnityEngine;

namespace TellaDor.HUD
{
	public class PopUpData : ScriptableObject, IPopupData
	{
		public const string POPUP_ACCEPT = "ACCEPT";

		public const string POPUP_CANCEL = "CANCEL";

		protected float m_closeAt;

		protected bool m_autoClose;

		/// <summary>
		/// Both this field and m_defaultMonitor start as true, while closeAt starts at 0 and
		/// autoClose at false.
		/// </summary>
		protected bool m_hideScreenOnShow = true;

		protected int m_numMonitorContainer;

		protected bool m_defaultMonitor = true;

		/// <summary>
		/// Virtual so that subclasses can serve the title from another source, as
		/// ExerciseParamsPopupData does.
		/// </summary>
		public virtual string title { get; set; }

		/// <summary>
		/// SimplePopup reads this as a bit mask: 1 shows the accept button, 2 shows the cancel
		/// button and 3 shows both.
		/// </summary>
		public int buttons { get; set; }

		public virtual string message { get; set; }

		public string atlas { get; set; }

		public string icon { get; set; }

		public string acceptButtonSignal { get; set; }

		public string cancelButtonSignal { get; set; }

		/// <summary>
		/// SimplePopup closes through the accept button when this is "ACCEPT" and through the
		/// cancel button otherwise. It starts as "ACCEPT" and no constructor changes it.
		/// </summary>
		public string defaultButtonSignal { get; set; }

		public bool ShowInVR { get; set; }

		/// <summary>
		/// In SimplePopup, a value greater than 0 starts a timed close after this many seconds, and
		/// it is also the delay used by auto-close.
		/// </summary>
		public float closeAt
		{
			get
			{
				return m_closeAt;
			}
			set
			{
				m_closeAt = value;
			}
		}

		public bool autoClose
		{
			get
			{
				return m_autoClose;
			}
			set
			{
				m_autoClose = value;
			}
		}

		public bool hideScreenOnShow
		{
			get
			{
				return m_hideScreenOnShow;
			}
			set
			{
				m_hideScreenOnShow = value;
			}
		}

		public int numMonitorContainer
		{
			get
			{
				return m_numMonitorContainer;
			}
			set
			{
				m_numMonitorContainer = value;
			}
		}

		public bool defaultMonitor
		{
			get
			{
				return m_defaultMonitor;
			}
			set
			{
				m_defaultMonitor = value;
			}
		}

		public PopUpData()
		{
			acceptButtonSignal = POPUP_ACCEPT;
			cancelButtonSignal = POPUP_CANCEL;
			defaultButtonSignal = POPUP_ACCEPT;
		}

		/// <summary>
		/// The title is left unset here, while the constructors that take signals but no title pass
		/// string.Empty.
		/// </summary>
		public PopUpData(string message)
			: this()
		{
			this.message = message;
		}

		public PopUpData(int buttons, string message)
			: this()
		{
			this.buttons = buttons;
			this.message = message;
		}

		/// <summary>
		/// Example: PopUpData(3, "msg", 5f) gives both buttons, message "msg", a 5-second timed
		/// close and the default ACCEPT and CANCEL signals.
		/// </summary>
		public PopUpData(int buttons, string message, float closeAt)
			: this(buttons, message)
		{
			this.closeAt = closeAt;
		}

		public PopUpData(string title, int buttons, string message)
			: this(buttons, message)
		{
			// The title is assigned through the virtual property, so a subclass's setter runs.
			this.title = title;
		}

		public PopUpData(string title, int buttons, string message, string acceptButtonSignal, string cancelButtonSignal)
			: this(title, buttons, message)
		{
			this.acceptButtonSignal = acceptButtonSignal;
			this.cancelButtonSignal = cancelButtonSignal;
		}

		public PopUpData(string title, int buttons, string message, string acceptButtonSignal, string cancelButtonSignal, float closeAt)
			: this(title, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
			this.closeAt = closeAt;
		}

		public PopUpData(int buttons, string message, string acceptButtonSignal, string cancelButtonSignal)
			: this(string.Empty, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
		}

		public PopUpData(int buttons, string message, string acceptButtonSignal, string cancelButtonSignal, float closeAt)
			: this(string.Empty, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
			this.closeAt = closeAt;
		}

		public PopUpData(string title, int buttons, string message, string atlas, string icon, string acceptButtonSignal, string cancelButtonSignal)
			: this(title, buttons, message, acceptButtonSignal, cancelButtonSignal)
		{
			this.atlas = atlas;
			this.icon = icon;
		}

		public PopUpData(string title, int buttons, string message, string atlas, string icon, string acceptButtonSignal, string cancelButtonSignal, float closeAt)
			: this(title, buttons, message, atlas, icon, acceptButtonSignal, cancelButtonSignal)
		{
			this.closeAt = closeAt;
		}
	}
}
