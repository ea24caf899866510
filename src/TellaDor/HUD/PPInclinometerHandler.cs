/*
 * Rotates the pitch and roll indicator images of an inclinometer panel, and is shared by the data
 * bus and telemetry inclinometer components.
 */
using TellaDor.HUD;
using UnityEngine;

namespace TellaDor.HUD
{
    public class PPInclinometerHandler
    {
        private HDES_IG_InclinometerPanel _descriptor;
            
        public PPInclinometerHandler(HDES_IG_InclinometerPanel descriptor)
        {
            _descriptor = descriptor;
        }

        /// <summary>
        /// Angles are clamped to ±50 and negated before rotating around z, so 70 becomes 50 and
        /// gives a rotation of -50, while -20 gives 20. This sets the world rotation, not the local
        /// one.
        /// </summary>
        public void SetPitching(float angle)
        {
            if (angle > 50f)
                angle = 50f;
            else if (angle < -50f)
                angle = -50f;
            
            _descriptor.Pitching.transform.rotation = Quaternion.Euler(0f, 0f, angle * -1f);
        }
        
        public void SetRolling(float angle)
        {
            if (angle > 50f)
                angle = 50f;
            else if (angle < -50f)
                angle = -50f;
            
            _descriptor.Rolling.rectTransform.rotation = Quaternion.Euler(0f, 0f, angle * -1f);
        }
    }
}
