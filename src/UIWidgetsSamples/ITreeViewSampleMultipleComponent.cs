using UnityEngine;
using TreeNode = UIWidgets.TreeNode<UIWidgetsSamples.ITreeViewSampleItem>;

namespace UIWidgetsSamples
{
	/// <summary>
	/// TreeViewSampleComponent.
	/// Simpled component for TreeViewSample.
	/// Can be used in the TreeViewMultiple.
	/// </summary>
	public interface ITreeViewSampleMultipleComponent
	{
		/// <summary>
		/// Sets the data.
		/// </summary>
		/// <param name="item">Item.</param>
		void SetData(ITreeViewSampleItem item);
		
		/// <summary>
		/// Animate graphic.
		/// </summary>
		/// <param name="foregroundColor">Foreground color.</param>
		/// <param name="backgroundColor">Background color.</param>
		/// <param name="fadeDuration">Fade duration.</param>
		void GraphicsColoring(Color foregroundColor, Color backgroundColor, float fadeDuration);
		
		/// <summary>
		/// Create instance.
		/// </summary>
		/// <param name="parent">Parent.</param>
		/// <returns>Instance.</returns>
		ITreeViewSampleMultipleComponent IInstance(Transform parent);
		
		/// <summary>
		/// Free instance.
		/// </summary>
		/// <param name="parent">Parent.</param>
		void Free(Transform parent);
	}
}
