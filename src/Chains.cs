using System;
using UnityEngine;

/// <summary>
/// The pickup's snow chains gadget: the chain meshes of each side, the splash collider, and
/// whether the chains are on. Turning them on or off shows or hides the meshes and raises OnChains
/// once per change.
/// </summary>
public class Chains : MonoBehaviour, IChains
{
	[SerializeField]
	private MeshRenderer[] visualLeft = new MeshRenderer[0];

	[SerializeField]
	private MeshRenderer[] visualRight = new MeshRenderer[0];

	[SerializeField]
	private GameObject splashCollider;

	private bool enabledChains;

	public event Action<bool> OnChains;

	public MeshRenderer[] GetVisualLeft => visualLeft;

	public MeshRenderer[] GetVisualRight => visualRight;

	public GameObject GetSplashCollider => splashCollider;

	public bool EnabledChains
	{
		get => enabledChains;
		set
		{
			if (enabledChains == value)
			{
				return;
			}
			enabledChains = value;
			ShowVisuals(value);
			OnChains?.Invoke(value);
		}
	}

	private void Awake()
	{
		ShowVisuals(enabledChains);
	}

	private void ShowVisuals(bool show)
	{
		foreach (MeshRenderer renderer in visualLeft)
		{
			if (renderer != null) renderer.enabled = show;
		}
		foreach (MeshRenderer renderer in visualRight)
		{
			if (renderer != null) renderer.enabled = show;
		}
	}
}
