using TreeNode = UIWidgets.TreeNode<UIWidgetsSamples.ITreeViewSampleItem>;

namespace UIWidgetsSamples
{
	/// <summary>
	/// ITreeViewSampleItem interface.
	/// </summary>
	public interface ITreeViewSampleItem : UIWidgets.IObservable
	{
		/// <summary>
		/// Display the specified component.
		/// </summary>
		/// <param name="component">Component.</param>
		void Display(TreeViewSampleComponent component);
	}
}
