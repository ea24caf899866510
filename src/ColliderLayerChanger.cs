using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// This CollideLayerChangerManager class allows you to set a specific unity layer in all colliders in the this object. 
/// </summary>
/// <remarks>
/// It searchs throw all child colliders and set the given layer name or index. 
/// Each layer can be semantically different per vehicle,
/// this class provide flexibility to define the layer by each vehicle. 
/// </remarks> 
[Serializable]
public class ColliderLayerChangerManager
{
	/// <summary>
	/// Layer names are turned into indices with NameToLayer; an unknown name gives -1.
	/// </summary>
	public string defaultLayer;

	public ColliderLayerChanger[] otherLayers;

	public LayerMask LayerMask { get; private set; }

	public bool changeLayers = true;

	/// <summary>
	/// An unknown layer name gives index -1, and 1 &lt;&lt; -1 sets only the top bit of the mask
	/// instead of adding nothing.
	/// </summary>
	public void CalculateLayerMask()
	{
		LayerMask = 0;
		foreach (var collider in otherLayers)
		{
			LayerMask |= (1 << LayerMask.NameToLayer(collider.layer));
		}

		LayerMask |= (1 << LayerMask.NameToLayer (defaultLayer));

	}

	public void Apply(GameObject parent)
	{
		if (!changeLayers)
			return;

		// Only non-trigger colliders under the parent get the default layer; triggers keep theirs.
		var colliders = parent.GetComponentsInChildren<Collider>().Where(c => !c.isTrigger).ToArray();
		var defaultLayerChanger = new ColliderLayerChanger(defaultLayer, colliders);
		defaultLayerChanger.Apply();
		// The other layers are applied after the default one, so colliders listed there end up on
		// their own layer.
		foreach(var layer in otherLayers)
		{
			layer.Apply();
		}
	}


	[Serializable]
	public class ColliderLayerChanger
	{
		public string layer;
		public Collider[] colliders;

		private int layerIndex;

		public ColliderLayerChanger(string layer, Collider[] colliders)
		{
			this.layer = layer;
			this.colliders = colliders;
		}

		/// <summary>
		/// Throws when the name is empty or is not a defined layer, so a bad setting stops Apply
		/// right away.
		/// </summary>
		public void Apply()
		{
			if(string.IsNullOrEmpty(layer))
			{
				throw new ArgumentException("Layer " + layer + "is empty or not defined");
			}

			layerIndex = LayerMask.NameToLayer(layer);
			if (layerIndex < 0)
			{
				throw new ArgumentException("Layer " + layer + " is empty or not defined");
			}

			foreach (var c in colliders)
			{
				ChangeLayer(c);
			}
		}

		public void ChangeLayer(Collider c)
		{
			// Triggers are rejected even when they are listed by hand.
			if (c.isTrigger) {
				throw new ArgumentException(c.name + " is a Trigger. It is not allowed to change a trigger collider");
			}

			// we repeat a little bit of code. But is better have fewer layers as possible, 
			// in order to maintain a good framerate.
			c.gameObject.layer = layerIndex;
		}
	}
}
