/*
 * Popup data that carries an HMonitorSettings reference. Title and message are stored plainly,
 * without any fallback source.
 */
namespace TellaDor.HUD
{
	public class MonitorSettingsPopupData : PopUpData
	{
		public HMonitorSettings hMonitorSettings;

		private string _title;

		private string _message;

		public override string title
		{
			get
			{
				return _title;
			}
			set
			{
				_title = value;
			}
		}

		public override string message
		{
			get
			{
				return _message;
			}
			set
			{
				_message = value;
			}
		}
	}
}
