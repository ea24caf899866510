/*
 * Shows cargo on a traffic vehicle through an animator found under the parent. The animator is
 * driven by an unload zone container found under this object.
 */
using UnityEngine;
using Zenject;

public class TrafficCargoRepresentation : MonoBehaviour
{

	public bool invertAnimation;

	private Animator _mVisualCargo;

	private UnloadZoneContainer _mContainer;

	private int m_animationHash;

	private bool _updateAnimation;

	[Inject]
	private void Start()
	{
		Transform parent = base.transform.parent;
		this._mVisualCargo = parent.GetComponentInChildren<Animator>();
		this._mContainer = base.GetComponentInChildren<UnloadZoneContainer>();
		// The zone type decides the behaviour. SandDumper and Sand follow the ratio every frame;
		// RockDumper freezes the "Cargo" state at its start, or at its end when inverted; Rocks
		// and Crusher change nothing.
		switch (this._mContainer._unloadZone)
		{
		case UnloadZone.SandDumper:
			this.m_animationHash = this._mVisualCargo.GetCurrentAnimatorStateInfo(0).shortNameHash;
			this._mVisualCargo.enabled = true;
			this._updateAnimation = true;
			break;
		case UnloadZone.RockDumper:
			this._mVisualCargo.speed = 0f;
			this._mVisualCargo.Play("Cargo", 0, (!this.invertAnimation) ? 0 : 1);
			this._updateAnimation = false;
			break;
		case UnloadZone.Sand:
			this.m_animationHash = this._mVisualCargo.GetCurrentAnimatorStateInfo(0).shortNameHash;
			this._mVisualCargo.enabled = true;
			this._updateAnimation = true;
			break;
		case UnloadZone.Rocks:
		case UnloadZone.Crusher:
			break;
		}
	}

	private void Update()
	{
		if (!this._updateAnimation)
		{
			return;
		}
		if (this.invertAnimation)
		{
			// Normalized time on layer 0 is set directly, so a ratio of 0.4 shows the clip 40%
			// through, or 60% when inverted.
			this._mVisualCargo.Play("Cargo", 0, 1f - this._mContainer.GetCargoRatio);
		}
		else
		{
			this._mVisualCargo.Play("Cargo", 0, this._mContainer.GetCargoRatio);
		}
	}
}
