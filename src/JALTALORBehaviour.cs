/*
 * Base MonoBehaviour that forwards Awake, Update and OnDisable to overridable hooks. The disable
 * hook is abstract, so each concrete subclass must supply it, and the class is marked Obsolete.
 */
using System;
using UnityEngine;

/// <summary>
/// Not use this class.
/// </summary>
[Obsolete("Not use this class.")]
public abstract class JALTALORBehaviour : MonoBehaviour {

    protected void Awake() {
        this.JALTALORAwake();
    }
    protected virtual void JALTALORAwake() {
    }


    protected void Update() {
        this.JALTALORUpdate();
    }
    public virtual void JALTALORUpdate() {
    }

    protected void OnDisable() {
        this.JALTALOROnDisable();
    }
    public abstract void JALTALOROnDisable();
    /// <summary>
    /// Only the delegate's method name reaches Unity, which looks it up on this component, so the
    /// target must be one of its own methods.
    /// </summary>
    protected void Invoke(System.Action task, float time) {
        base.Invoke(task.Method.Name, time);
    }
    protected void InvokeRepeating(System.Action task, float time, float repeatRate) {
        base.InvokeRepeating(task.Method.Name, time, repeatRate);
    }
    protected void CancelInvoke(System.Action task) {
        base.CancelInvoke(task.Method.Name);
    }
}
