/*
 * A serializable holder for the three post-processing profile prefabs tied to one daytime: main,
 * rearview and passenger. PostProcessingManager instantiates only the slots that are not null, so
 * any of them can be left empty. The properties hand out and accept prefab references, and the
 * serialized fields behind them are what the editor stores.
 */
using System;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService.PostProcessing
{
    [Serializable]
    public class PostProcessingModifier
    {
        [SerializeField]
        private GameObject _mainPostProcessingProfile;

        [SerializeField]
        private GameObject _rearviewPostProcessingProfile;

        [SerializeField]
        private GameObject _passengerProcessingProfile;

        public GameObject MainPostProcessingProfile
        {
            get
            {
                return _mainPostProcessingProfile;
            }

            set
            {
                _mainPostProcessingProfile = value;
            }
        }

        public GameObject RearviewPostProcessingProfile
        {
            get
            {
                return _rearviewPostProcessingProfile;
            }

            set
            {
                _rearviewPostProcessingProfile = value;
            }
        }

        public GameObject PassengerPostProcessingProfile
        {
            get
            {
                return _passengerProcessingProfile;
            }

            set
            {
                _passengerProcessingProfile = value;
            }
        }
    }
}
