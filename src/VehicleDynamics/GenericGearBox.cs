/*
 * Provides a simple gearbox that keeps its selector as an index into a configurable list of
 * automatic modes and reports a coarse gear from it. The selector changes only through
 * SetAutomaticMode or ShiftAutomaticMode, and both are ignored while blocked. Manual, sequential,
 * hand-brake and auto-manual calls do nothing, and IsShifting and IsTemporalMode always report
 * false.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using VehicleDynamics.ComponentBasedModel;

namespace VehicleDynamics
{
    public class GenericGearBox:BaseVehicleComponent, IGearboxExtended
    {
        public bool isAutomatic = true;
        
        /// <summary>
        /// Position in automaticGears; GetAutomaticMode and Gear index the list with it directly,
        /// so it must stay inside the list.
        /// </summary>
        [SerializeField] private int automaticGearsIndex;
        [SerializeField] private List<GearboxAutomaticGear> automaticGears;
        
        public bool IsBlocked => _isBlocked;
        [SerializeField]
        private int m_forwardGearCount;
        public int ForwardGearCount
        {
            get => m_forwardGearCount;
            set => m_forwardGearCount=value;
        }

        [SerializeField] 
        private int m_reverseGearCount;
        public int ReverseGearCount
        {
            get => m_reverseGearCount;
            set => m_reverseGearCount=value;
        }

        public int Gear()
        {
            // Only P, N, D and R are mapped: P and N give 0, D gives 1 and R gives -1. Any other
            // mode, or a manual setting, gives 0.
            var g = 0;
            if(isAutomatic)
            {
                if(automaticGears[automaticGearsIndex] == GearboxAutomaticGear.P || automaticGears[automaticGearsIndex] == GearboxAutomaticGear.N)
                    g = 0;
                else if(automaticGears[automaticGearsIndex] == GearboxAutomaticGear.D)
                    g = 1;
                else if(automaticGears[automaticGearsIndex] == GearboxAutomaticGear.R)
                    g = -1;
            }
            return g;
        }
        public GearboxAutomaticGear GetAutomaticMode() { return automaticGears[automaticGearsIndex]; }

        public bool IsAutomatic() {
            return isAutomatic;
        }

        public bool IsManual()
        {
            return !isAutomatic;
        }

        public bool IsShifting()
        {
            return false;
        }
        public bool IsTemporalMode => false;
        
        public bool AutomaticGearUpRequiresThrottle { get; set; }
        
        private bool _isBlocked;

        public void SetAutomaticMode(int mode)
        {
            SetAutomaticMode((GearboxAutomaticGear)mode);
        }

        public void SetAutomaticMode(GearboxAutomaticGear _mode)
        {
            if(_isBlocked) return;
            // A mode missing from automaticGears is ignored, so the selector keeps its position.
            var index=automaticGears.IndexOf(_mode);
            if(index>=0) this.automaticGearsIndex=index;
        }

        public void ShiftSecuencialGear(int shift)
        {
            return;
        }

        void IGearbox.SetHandBrakeParking(int mode)
        {
            return;
        }

        public void SetBlocked(bool isBlocked)
        {
            this._isBlocked = isBlocked;    
        }

        public bool SetManualGear(int gear)
        {
            // Manual gear requests are always refused, which callers see as a false return.
            return false;
        }
        public void ShiftAutomaticMode(int shift)
        {
            if(_isBlocked) return;
            // The index is clamped to the list: with [P, R, N, D] at R (index 1), a shift of +5
            // lands on 6 and is clamped to 3, which is D.
            automaticGearsIndex += shift;
            if (automaticGearsIndex < 0) automaticGearsIndex = 0;
            if (automaticGearsIndex > automaticGears.Count-1) automaticGearsIndex = automaticGears.Count-1;
        }
        public void ShiftManualGear(int shift)
        {
            return ;
        }
        public GearboxType Type()
        {
            if (!isAutomatic) return GearboxType.Manual;
            else return GearboxType.Automatic;
        }

        public void SetAutoManualButton()
        {
            return ;
        }
    }
}
