using TellaDor.Services;
using UnityEngine;

namespace TellaDor.HUD
{
	public class ProxyPopup : IPopupPanel, IStackable
	{
		private IPopupPanel m_popupPanel;

		private string prefabName;

		public IGUIService guiManager { get; set; }

		public IPopupPanel popupPanel
		{
			get
			{
				// Reading the property creates the panel on demand, so every use of popupPanel can
				// instantiate the prefab.
				if (m_popupPanel == null)
				{
					CreatePopup(prefabName);
				}
				return m_popupPanel;
			}
			private set
			{
				m_popupPanel = value;
			}
		}

		public ProxyPopup(IGUIService guiManager, string prefabName)
		{
			this.guiManager = guiManager;
			this.prefabName = prefabName;
		}

		public void Show(IPopupData data)
		{
			if (popupPanel == null)
			{
				popupPanel = CreatePopup(prefabName);
			}
			popupPanel.Show(data);
		}

		public void Show(IPopupData data, System.Func<string, bool> callback)
		{
			if (popupPanel == null)
			{
				popupPanel = CreatePopup(prefabName);
			}
			popupPanel.Show(data, callback);
		}

		public void Close()
		{
			popupPanel?.Close();
			// The panel component must be a MonoBehaviour, or the cast throws. The GameObject is
			// destroyed immediately rather than at the end of the frame.
			HUDTools.DestroyImmediate(((MonoBehaviour)popupPanel).gameObject);
			popupPanel = null;
		}

		public void GoBack()
		{
			// Uses the field directly, so stacking calls do not create a panel that was never
			// shown.
			m_popupPanel?.GoBack();
		}

		public void GoFront()
		{
			m_popupPanel?.GoFront();
		}

		/// <summary>
		/// Goes through the property, so reading this also creates the panel if needed.
		/// </summary>
		public GameObject firtSelectedObject => popupPanel.firtSelectedObject;

		protected IPopupPanel CreatePopup(string prefabName)
		{
			IPopupPanel obj = (IPopupPanel)guiManager.CreatePrefab(prefabName).GetComponent(typeof(IPopupPanel));
			obj.guiManager = guiManager;
			// The panel is stored here as well as by callers, so the lazy getter and the Show
			// methods end up with the same instance.
			popupPanel = obj;
			return obj;
		}
	}
}
