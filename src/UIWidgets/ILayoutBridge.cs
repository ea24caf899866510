using UnityEngine;

namespace UIWidgets
{
	/// <summary>
	/// Layout bridge interface.
	/// </summary>
	public interface ILayoutBridge
	{
		/// <summary>
		/// Gets the is horizontal.
		/// </summary>
		/// <value>>true if horizontal</value>
		bool IsHorizontal { get; set; }

		/// <summary>
		/// Gets the update layout after rows or columns changed.
		/// </summary>
		/// <value><c>true</c> if update layout; otherwise, <c>false</c>.</value>
		bool UpdateContentSizeFitter { get; set; }

		/// <summary>
		/// Updates layout.
		/// </summary>
		void UpdateLayout();

		/// <summary>
		/// Sets the fillers.
		/// </summary>
		/// <param name="first">First.</param>
		/// <param name="last">Last.</param>
		void SetFiller(float first, float last);

		/// <summary>
		/// Gets the size of the item.
		/// </summary>
		/// <returns>The item size.</returns>
		Vector2 GetItemSize();

		/// <summary>
		/// Gets the margin.
		/// </summary>
		/// <returns>The margin.</returns>
		float GetMargin();

		/// <summary>
		/// Returns top + bottom or left + right padding.
		/// </summary>
		/// <returns>Full margin.</returns>
		float GetFullMargin();

		/// <summary>
		/// Returns top + bottom padding.
		/// </summary>
		/// <returns>Full vertical margin.</returns>
		float GetFullMarginX();

		/// <summary>
		/// Returns left + right padding.
		/// </summary>
		/// <returns>Full horizontal margin.</returns>
		float GetFullMarginY();

		/// <summary>
		/// Gets the size of the margin.
		/// </summary>
		/// <returns>The margin size.</returns>
		Vector4 GetMarginSize();

		/// <summary>
		/// Gets the spacing.
		/// </summary>
		/// <returns>The spacing.</returns>
		float GetSpacing();

		/// <summary>
		/// Returns top + bottom or left + right spacing.
		/// </summary>
		/// <returns>Full spacing.</returns>
		float GetSpacingX();

		/// <summary>
		/// Returns top + bottom or left + right spacing.
		/// </summary>
		/// <returns>Full spacing.</returns>
		float GetSpacingY();

		/// <summary>
		/// Applies constraint.
		/// </summary>
		/// <returns>Constraint.</returns>
		/// <param name="columns">Columns.</param>
		int ColumnsConstraint(int columns);

		/// <summary>
		/// Applies constraint.
		/// </summary>
		/// <returns>Constraint.</returns>
		/// <param name="rows">Rows.</param>
		int RowsConstraint(int rows);
	}
}
