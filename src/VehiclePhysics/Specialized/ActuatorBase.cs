using System;
using UnityEngine;
using NorvoVia;

namespace VehiclePhysics.Specialized
{

[Serializable]
public abstract class ActuatorBase
{

/// <summary>
/// Not serialized, so the field returns to true after a script reload. Start then waits for the
/// second fixed step.
/// </summary>
[NonSerialized] bool m_domainReloaded = true;

int m_loopCounter;
bool m_startCalled;

public abstract void ActuatorInitialize ();
public abstract void ActuatorUpdate ();

public void OnEnable ()
{
	// Emulate the MonoBehaviour Start() but in a way that's
	// invoked only once and not lost after recompiling scripts
	// at Editor time.

	m_loopCounter = 0;
	m_startCalled = false;
}

public void Start ()
{
	m_startCalled = true;
	m_domainReloaded = false;
	ActuatorInitialize();
}


public void FixedUpdate ()
{
	// Emulate MonoBehaviours, ensuring consistent Start() and OnEnable() functions.
	// - Is first called after OnEnable
	// - Is called twice before FixedUpdate to account for
	//       Start calling at inconsistent odd times
	// - Is not called immediately before recompiling

	if (m_startCalled == false)
	{
		// Start is deferred to the second fixed step after OnEnable unless the domain was not
		// reloaded, in which case it runs on the first.
		if (++m_loopCounter == 2 || m_domainReloaded == false)
			Start();
	}
	if (m_startCalled == true)
		ActuatorUpdate();
}


public virtual void DrawGizmo ()
{
}


public virtual string GetLabel ()
{
	return "";
}


public virtual Vector3 GetLabelPosition ()
{
	return Vector3.zero;
}

} // ActuatorBase

}
