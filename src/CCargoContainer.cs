/*
 * Holds a cargo amount and its fill ratio against a capacity. SetCargo writes both values, and
 * AddCargo and SetCargoRatioFromOthers both go through it.
 */
using System;
using UnityEngine;

public abstract class CCargoContainer : MonoBehaviour
{

	protected float cargo;
	protected float ratio;
	protected float maxCargo = 100f;

	public event Action OnSetRatioFromOthers;


	public float GetCargo()
	{
		return this.cargo;
	}

	public virtual float MaxCargo
	{
		get
		{
			return this.maxCargo;
		}
		set
		{
			this.maxCargo = value;
		}
	}

	/// <summary>
	/// The ratio is taken before the cap, which only limits overflow: 150 of 100 gives cargo 100
	/// and ratio 1, while negative amounts pass through unchanged.
	/// </summary>
	public virtual void SetCargo(float newCargo)
	{
		this.cargo = newCargo;
		this.ratio = this.cargo / this.maxCargo;
		if (this.cargo > this.maxCargo)
		{
			this.cargo = this.maxCargo;
			this.ratio = 1f;
		}
	}

	public virtual void SetCargoRatioFromOthers(float _ratio)
	{
		SetCargo(maxCargo * _ratio);
		OnSetRatioFromOthers?.Invoke();
	}


	/// <summary>
	/// Returns the amount actually applied: cargo 90 of 100 plus 30 yields 10.
	/// </summary>
	public float AddCargo(float addCargo, bool canBeLoadedWhenFull = false)
	{
		float num = addCargo + this.cargo;
		num = Mathf.Clamp(num, 0f, canBeLoadedWhenFull ? float.PositiveInfinity : maxCargo);
		float result = num - this.cargo;
		this.SetCargo(num);
		return result;
	}

	public float GetCargoRatio
	{
		get
		{
			return this.ratio;
		}
	}

}
