using UnityEngine;

namespace UIWidgets
{
	/// <summary>
	/// Resizable Item.
	/// </summary>
	public interface IResizableItem
	{
		/// <summary>
		/// Gets the objects to resize.
		/// </summary>
		GameObject[] ObjectsToResize { get; }
	}
}
