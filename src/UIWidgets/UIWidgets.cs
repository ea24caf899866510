namespace UIWidgets
{
    /// <summary>
    /// Accordion direction.
    /// </summary>
    public enum AccordionDirection
    {
			/// <summary>
			/// Horizontal with content appended to right.
			/// </summary>
			Horizontal,
			/// <summary>
			/// Vertical with content appended to bottom.
			/// </summary>
			Vertical,
		}
	
		/// <summary>
		/// Connector arrow.
		/// </summary>
    public enum ConnectorArrow {
			/// <summary>
			/// None.
			/// </summary>
       
            None ,
		}

		/// <summary>
		/// Connector position.
		/// </summary>
    public enum ConnectorPosition
    {
				/// <summary>
				/// Connect to left side.
				/// </summary>
				Left = 1,
				/// <summary>
				/// Connect to right side.
				/// </summary>
				Right = 2,
				/// <summary>
				/// Connect to top.
				/// </summary>
				Top = 3,
				/// <summary>
				/// Connect to bottom.
				/// </summary>
				Bottom = 4,
				/// <summary>
				/// Connect to center.
				/// </summary>
				Center = 5,
		}

		/// <summary>
		/// Connector type.
		/// </summary>
    public enum ConnectorType
    {
			/// <summary>
			/// Straight.
			/// </summary>
			Straight,
			
		}

    /// <summary>
    /// Draggable restriction.
    /// </summary>
    public enum DraggableRestriction {
			/// <summary>
			/// None.
			/// </summary>
			None,
			/// <summary>
			/// Strictly.
			/// </summary>
			Strict,
			/// <summary>
			/// After drag.
			/// </summary>
			AfterDrag
		}
}
