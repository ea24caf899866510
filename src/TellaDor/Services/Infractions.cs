/*
 * Unity component that holds the list of enabled infraction ids, plus a type count that is set
 * separately.
 */
using TellaDor.Services.Infraction;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services
{
    public class Infractions : MonoBehaviour
    {
        private List<InfractionId> _infractionsList;
        private int infractionsTypeCount;

        /// <summary>
        /// Must run before AddInfractionEnabled or InfractionsEnabled, because the list is null
        /// until it is created here. Calling it again discards earlier entries.
        /// </summary>
        public void Initialize()
        {
            _infractionsList = new List<InfractionId>();
        }

        #region Plantilla
        public int InfractionsTypeCount
        {
            get
            {
                return infractionsTypeCount;
            }

            set
            {
                infractionsTypeCount = value;
            }
        }

        public InfractionId[] InfractionsEnabled
        {
            get
            {
                // Returns a copy, so changing the array leaves the list untouched.
                return _infractionsList.ToArray();
            }
        }
        #endregion
        public void AddInfractionEnabled(InfractionId infractionId)
        {
            // Duplicates are not checked and are kept.
            _infractionsList.Add(infractionId);
        }

        private void OnDestroy()
        {
            _infractionsList.Clear();
            _infractionsList = null;
        }
    }
}
