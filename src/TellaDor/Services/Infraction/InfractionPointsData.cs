/*
 * Serializable snapshot of current security and efficiency infraction points. Security points are
 * fixed at construction, while efficiency points can be reassigned later. The parameterless
 * constructor leaves both at 0.
 */
using System;

namespace TellaDor.Services.Infraction
{
    [Serializable]
    public class InfractionPointsData
    {
        private int currentSecurityPoints;
        private int currentEfficiencyPoints;

        public InfractionPointsData() { }

        public InfractionPointsData(int currentSecurityPoints, int currentEfficiencyPoints)
        {
            this.currentSecurityPoints = currentSecurityPoints;
            this.currentEfficiencyPoints = currentEfficiencyPoints;
            
        }

        public override string ToString()
        {
            // Formats e.g. (12, 3) as "currentSecurityPoints: 12, CurrentEfficiencyPoints: 3".
            return string.Format("currentSecurityPoints: {0}, CurrentEfficiencyPoints: {1}", currentSecurityPoints,
                currentEfficiencyPoints);
        }

        /// <summary>
        /// Current value of security infraction points.
        /// </summary>
        public int CurrentSecurityPoints
        {
            get => currentSecurityPoints;
        }

        /// <summary>
        /// Current value of efficiency infraction points.
        /// </summary>
        public int CurrentEfficiencyPoints
        {
            get => currentEfficiencyPoints;
            // Only efficiency points have a setter, so security points change only by building a
            // new instance.
            set => currentEfficiencyPoints = value;
        }
    }
}
