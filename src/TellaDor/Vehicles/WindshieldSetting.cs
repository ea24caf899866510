/*
 * Holds tuning values for the windshield effect as a ScriptableObject asset that can be created
 * from the editor's asset menu.
 */
using UnityEngine;

namespace TellaDor.Vehicles
{
    [CreateAssetMenu (fileName = "WindshieldSetting.asset", menuName = "Windshield Setting", order = 600)]
    [System.Serializable]
    public class WindshieldSetting : ScriptableObject
    {
        public float TimeSpeed;
        /// <summary>
        /// Range attributes only clamp the inspector sliders; values set from code are not limited.
        /// </summary>
        [Range (-5f,5f)]
        public float Distortion;
        public float DynamicDropsGrid;
        [Range (0.01f,10)]
        public float DynamicDropSize;
        [Range (0f,1f)]
        public float Vaho;
        public float StaticDropsGrid;
        public float StaticDropsSize;
        [Range (0f,.5f)]
        public float Blur;
        [Range (0f,.1f)]
        public float SpeedBlur;
        [Range (0f,5f)]
        public float WiperRange;
        public Color MudColor;
    }
}
