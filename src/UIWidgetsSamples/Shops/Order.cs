using System.Collections.Generic;

namespace UIWidgetsSamples.Shops
{
	/// <summary>
	/// Order.
	/// </summary>
	public interface IOrder
	{
		/// <summary>
		/// Get order lines.
		/// </summary>
		/// <returns>Order lines.</returns>
		List<IOrderLine> GetOrderLines();

		/// <summary>
		/// Get order lines count.
		/// </summary>
		/// <returns>Order lines count.</returns>
		int OrderLinesCount();

		/// <summary>
		/// Get total.
		/// </summary>
		/// <returns>Total.</returns>
		int Total();
	}

	/// <summary>
	/// Order line.
	/// </summary>
	public interface IOrderLine
	{
		/// <summary>
		/// Item.
		/// </summary>
		Item Item { get; set; }

		/// <summary>
		/// Count.
		/// </summary>
		int Count { get; set; }
	}
}
