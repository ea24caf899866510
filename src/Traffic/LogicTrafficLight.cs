using UnityEngine;

namespace TellaDor.Services
{
    /// <summary>
    /// The logic of a traffic light (or a level crossing with a barrier): it cycles green, yellow
    /// and red, counting the seconds spent in the current light, shows the lit lamp and, once
    /// paired, the halo of its graphic light. The barrier is lowered while the light is red.
    /// </summary>
    public class LogicTrafficLight : MonoBehaviour
    {
        /// <summary>
        /// Pairs this light with its graphic light and with the recorded replay data.
        /// </summary>
        public int _id;

        public GameObject greenLight;
        public GameObject yellowLight;
        public GameObject redLight;

        /// <summary>
        /// Barrier of a level crossing, if any: rotated around its local x axis.
        /// </summary>
        public GameObject barrier;
        public float barrierDownAngle = 0f;
        public float barrierUpAngle = 80f;

        public float greenTime = 20f;
        public float yellowTime = 3f;
        public float redTime = 20f;
        public TSTrafficLight.LightType startLight = TSTrafficLight.LightType.Red;

        /// <summary>
        /// Seconds spent in the current light.
        /// </summary>
        public float currentTime;

        private TSTrafficLight.LightType _current;
        private GraphicTrafficLight _graphic;

        void Awake()
        {
            _current = startLight;
            ShowLight();
        }

        void Update()
        {
            currentTime += Time.deltaTime;
            if (currentTime < Duration(_current))
                return;
            currentTime = 0f;
            _current = Next(_current);
            ShowLight();
        }

        public TSTrafficLight.LightType LightOn()
        {
            return _current;
        }

        public void InitializeTrafficLight(GraphicTrafficLight graphic)
        {
            _graphic = graphic;
            ShowLight();
        }

        /// <summary>
        /// Puts the light in a recorded state: the light, the seconds in it and the barrier angle.
        /// </summary>
        public void SetTrafficLightOn(TSTrafficLight.LightType lightType, int time, int rotX)
        {
            _current = lightType;
            currentTime = time;
            ShowLight();
            if (ObjectUtil.IsNotNull(barrier))
            {
                Vector3 euler = barrier.transform.localEulerAngles;
                barrier.transform.localEulerAngles = new Vector3(rotX, euler.y, euler.z);
            }
        }

        private float Duration(TSTrafficLight.LightType lightType)
        {
            switch (lightType)
            {
                case TSTrafficLight.LightType.Green: return greenTime;
                case TSTrafficLight.LightType.Yellow: return yellowTime;
                case TSTrafficLight.LightType.Red: return redTime;
                default: return float.PositiveInfinity;
            }
        }

        private static TSTrafficLight.LightType Next(TSTrafficLight.LightType lightType)
        {
            switch (lightType)
            {
                case TSTrafficLight.LightType.Green: return TSTrafficLight.LightType.Yellow;
                case TSTrafficLight.LightType.Yellow: return TSTrafficLight.LightType.Red;
                case TSTrafficLight.LightType.Red: return TSTrafficLight.LightType.Green;
                default: return lightType;
            }
        }

        private void ShowLight()
        {
            SetActive(greenLight, _current == TSTrafficLight.LightType.Green);
            SetActive(yellowLight, _current == TSTrafficLight.LightType.Yellow);
            SetActive(redLight, _current == TSTrafficLight.LightType.Red);

            if (ObjectUtil.IsNotNull(_graphic) && ObjectUtil.IsNotNull(_graphic._Halo))
            {
                // The halo holds one child per lamp, in the order red, yellow, green.
                Transform halo = _graphic._Halo.transform;
                for (int i = 0; i < halo.childCount; i++)
                {
                    halo.GetChild(i).gameObject.SetActive(i == (int)_current);
                }
            }

            if (ObjectUtil.IsNotNull(barrier))
            {
                Vector3 euler = barrier.transform.localEulerAngles;
                float angle = _current == TSTrafficLight.LightType.Green ? barrierUpAngle : barrierDownAngle;
                barrier.transform.localEulerAngles = new Vector3(angle, euler.y, euler.z);
            }
        }

        private static void SetActive(GameObject go, bool active)
        {
            if (ObjectUtil.IsNotNull(go) && go.activeSelf != active)
                go.SetActive(active);
        }
    }
}
