using UnityEngine;

namespace UIWidgetsSamples.Shops
{
	/// <summary>
	/// TraderListView sort fields.
	/// </summary>
	public enum TraderListViewSortFields
	{
		/// <summary>
		/// The item name is used by default.
		/// </summary>
		ItemName = 0,

		/// <summary>
		/// The Available field.
		/// </summary>
		ItemAvailable = 1,

		/// <summary>
		/// The Price field.
		/// </summary>
		Price = 2,

		/// <summary>
		/// The Count field.
		/// </summary>
		Count = 3,
	}

	/// <summary>
	/// Callback when money changes.
	/// </summary>
	public delegate void OnMoneyChange();

	/// <summary>
	/// Callback when items changes.
	/// </summary>
	public delegate void OnItemsChange();
}
