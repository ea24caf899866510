/*
 * Enables one assigned renderer when the volume reports visible and disables it when invisible,
 * after the base hook runs.
 */
using UnityEngine;
using UnityEngine.Serialization;
namespace Core.CullingSystem.Behaviours{
	public class RendererVolumeBehaviour: BaseVolumeBehaviour {
		/// <summary>
		/// Keeps values that were serialized under the old field name "renderer".
		/// </summary>
		[FormerlySerializedAs ("renderer")]
		public Renderer CulledRenderer;

		public override void SetInvisibleBehaviour ()
		{
			base.SetInvisibleBehaviour ();
			CulledRenderer.enabled = false;
		}

		public override void SetVisibleBehaviour ()
		{
			base.SetVisibleBehaviour ();
			CulledRenderer.enabled = true;
		}
	}
}
