using UIWidgets;
using UnityEngine;

namespace UIWidgetsSamples
{
	/// <summary>
	/// Chat line type.
	/// </summary>
	public enum ChatLineType
	{
		/// <summary>
		/// Incoming.
		/// </summary>
		Incoming,

		/// <summary>
		/// Outgoing.
		/// </summary>
		Outgoing,
	}

	/// <summary>
	/// Component interface.
	/// </summary>
	public interface IChatLineComponent
	{
		/// <summary>
		/// Used callback method to update this component.
		/// </summary>
		/// <param name="item">ChatLine item.</param>
		void SetData(ChatLine item);

		/// <summary>
		/// Creates instance from this prefab.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <returns>Instance.</returns>
		IChatLineComponent IInstance(Transform parent);

		/// <summary>
		/// Frees instance.
		/// </summary>
		/// <param name="parent">Parent.</param>
		void Free(Transform parent);
	}
}
