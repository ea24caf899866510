using UnityEngine.EventSystems;

namespace UIWidgets
{
	/// <summary>
	/// Interface for element that support drop from DragSupport.
	/// </summary>
	public interface IDropSupport<T>
	{
		/// <summary>
		/// Determines whether this instance can receive drop the specified data.
		/// </summary>
		/// <returns><c>true</c> if this instance can receive drop the specified data; otherwise, <c>false</c>.</returns>
		/// <param name="data">Data.</param>
		/// <param name="eventData">EventData.</param>
		bool CanReceiveDrop(T data, PointerEventData eventData);

		/// <summary>
		/// Drop the specified data.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="eventData">EventData.</param>
		void Drop(T data, PointerEventData eventData);

		/// <summary>
		/// Called when drop is cancelled.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="eventData">EventData.</param>
		void DropCanceled(T data, PointerEventData eventData);
	}
}
