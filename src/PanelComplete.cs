using UnityEngine;

/// <summary>
/// Script de pruebas.
/// </summary>
public class PanelComplete : MonoBehaviour
{
	#region Public fields

	#endregion

	#region Private fields
	#endregion

	#region MonoBehaviour callbacks
	#endregion
}
