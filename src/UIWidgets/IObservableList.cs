using System.Collections.Generic;

namespace UIWidgets
{
	/// <summary>
	/// Observable list interface.
	/// </summary>
	public interface IObservableList<T> : IList<T>, IObservable, ICollectionChanged, ICollectionItemChanged
	{
		/// <summary>
		/// Begins states update.
		/// </summary>
		/// <remarks>
		/// Calls <see cref="EndUpdate"/> to notify subscribers.
		/// Use try/finally to ensure restore default notifications.
		/// <example>
		/// try
		/// {
		///		list.BeginUpdate();
		///		// some actions
		///	}
		///	finally
		///	{
		///		list.EndUpdate();
		///	}
		///	</example>
		/// </remarks>
		void BeginUpdate();

		/// <summary>
		/// Ends states update.
		/// </summary>
		/// <remarks>
		/// Calls <see cref="EndUpdate"/> to notify subscribers.
		/// Use try/finally to ensure restore default notifications.
		/// <example>
		/// try
		/// {
		///		list.BeginUpdate();
		///		// some actions
		///	}
		///	finally
		///	{
		///		list.EndUpdate();
		///	}
		///	</example>
		/// </remarks>
		void EndUpdate();
	}
}
