using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
	/// <summary>
	/// Abstract base for HUD widgets. It gets a GUI service and an optional localization service by
	/// injection, and caches its ScrollRect and Button from the same GameObject in Awake.
	/// Subclasses must supply ApplyData and RefreshData.
	/// </summary>
	public abstract class HWidget : MonoBehaviour
	{
		[Inject]
		protected IGUIService _guiService;

		/// <summary>
		/// Optional injection leaves this field null when no localization service is bound.
		/// </summary>
		[InjectOptional]
		protected ILocalizationService _localization;

		protected readonly string logTag = "HWidget";

		private Navigation _cachedKeyNavigation;

		private ScrollRect _cachedDragScrollView;

		private Button _cachedUIButton;

		private bool _locked;

		public abstract void ApplyData(object data);

		public abstract void RefreshData(object data);

		public virtual IHScreen ContainerScreen { get; set; }

		public virtual AbstractHComponent ParentComponent { get; set; }

		public virtual object DataObject { get; set; }

		/// <summary>
		/// A locked widget's button is not interactable; the getter reads the lock back from the
		/// button.
		/// </summary>
		public bool Locked
		{
			get
			{
				return !UIButtonComponent.IsInteractable();
			}
			set
			{
				_locked = value;
				// Setting Locked on a widget without a Button only records the value, with no
				// visible effect.
				if (UIButtonComponent != null)
				{
					UIButtonComponent.interactable = !_locked;
				}
			}
		}

		private void Awake()
		{
			// Both lookups happen once in Awake, so the accessors below return null before Awake
			// or when the component is missing.
			_cachedDragScrollView = base.gameObject.GetComponent<ScrollRect>();
			_cachedUIButton = base.gameObject.GetComponent<Button>();
		}

		public ScrollRect UIDragScrollViewComponent => _cachedDragScrollView;

		public Button UIButtonComponent => _cachedUIButton;

		/// <summary>
		/// Only stores the Navigation value. It is never applied to the cached Button here.
		/// </summary>
		public Navigation KeyNavegation
		{
			get
			{
				return _cachedKeyNavigation;
			}
			set
			{
				_cachedKeyNavigation = value;
			}
		}
	}
}
