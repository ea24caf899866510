namespace UIWidgets
{
	/// <summary>
	/// Template.
	/// </summary>
	public interface ITemplatable
	{
		/// <summary>
		/// This is template?
		/// </summary>
		bool IsTemplate { get; set; }
		
		/// <summary>
		/// Template name;
		/// </summary>
		string TemplateName { get; set; }
	}
}
