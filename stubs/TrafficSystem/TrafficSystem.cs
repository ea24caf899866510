// Stand-in for the traffic-system asset's pieces that need none of its files kept in src: a traffic light that keeps its lights (no timing runs), the light check and the simple car.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TSTrafficLight : MonoBehaviour
{
    public enum LightType { Red, Yellow, Green, NoLights }

    [Serializable]
    public class TSLight
    {
        public LightType lightType;
    }

    public List<TSLight> lights = new List<TSLight>();
    public int lightToPlay;
    public void Initialize() { }
}

public class TSTrafficLightCheck : MonoBehaviour { }

public class TSSimpleCar : MonoBehaviour
{
    public WheelCollider[] FrontWheels = new WheelCollider[2];
    public WheelCollider[] BackWheels = new WheelCollider[2];
    public float maxSpeed;
    public bool superSimplePhysics;
    public void OnAIUpdate(float steering, float throttle, float brake, bool handbrake) { }
}
