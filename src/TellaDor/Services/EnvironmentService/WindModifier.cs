/*
 * Stores wind presets as a list of Sets, each with an intensity value, a list of direction vectors
 * and the other modifier presets it relies on. The constructor tags the modifier as WIND and
 * builds one Sets per TIntensity value, four in all.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TellaDor.Services.EnvironmentService
{
    [Serializable]
    public class WindModifier : ModifierEnvironment
    {
        [Serializable]
        public class Sets
        {
            [SerializeField]
            [Tooltip("Intensidad del viento")]
            private float _intensityWind;

            [SerializeField]
            [Tooltip("Direccion del viento")]
            private List<Vector3> _directionWind;


            [SerializeField]
            protected List<ModifierEnvironment> _modifiersNeeded = new List<ModifierEnvironment>();
            
            /// <summary>
            /// Builds four zero vectors, one per TDirection value (NORTH, SOUTH, EAST, WEST), so
            /// the direction list starts with one slot per compass direction in that order.
            /// </summary>
            public Sets()
            {
                if (this._directionWind == null)
                {
                    EnvironmentParams.TDirection[] l_modifiers = (EnvironmentParams.TDirection[]) Enum.GetValues(typeof(EnvironmentParams.TDirection));
                    this._directionWind = new List<Vector3>();
                    for (int i = 0; i < l_modifiers.Length; i++)
                    {
                        this._directionWind.Add(new Vector3()); 
                    }
                }
            }

            public List<Vector3> DirectionWind
            {
                get { return this._directionWind; }
            }

            public float IntensityWind
            {
                get { return this._intensityWind; }
            }

            public List<ModifierEnvironment> ModifiersNeeded
            {
                get { return _modifiersNeeded; }
                set { _modifiersNeeded = value; }
            }
            

        }

        
        

        #region serialize fields
        /// <summary>
        /// Sets stores no intensity level of its own, so an entry's list position is the only link
        /// to its TIntensity level: index 0 for NONE up to 3 for HIGH.
        /// </summary>
        [SerializeField]
        private List<Sets> _sets;
        #endregion
        #region constructors

        WindModifier (){
            this._modifierType = EnvironmentParams.TModifiers.WIND;

            if (this._sets == null)
            {
                EnvironmentParams.TIntensity[] l_modifiers = (EnvironmentParams.TIntensity[]) Enum.GetValues(typeof(EnvironmentParams.TIntensity));
                this._sets = new List<Sets>();
                for (int i = 0; i < l_modifiers.Length; i++)
                {
                    this._sets.Add(new Sets()); 
                }
            }
        }
        #endregion


        #region methods

        /// <summary>
        /// The setter replaces the whole list without checking that it still has four entries.
        /// </summary>
        public List<Sets> SetsModifier {
            get { return _sets; }
            set { _sets = value; }
        }
        
        /// <summary>
        /// Returns the WIND value set in the constructor.
        /// </summary>
        public override EnvironmentParams.TModifiers ModifierType =>  _modifierType;
        
        #endregion
    }
}
