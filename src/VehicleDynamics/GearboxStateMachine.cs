/*
 * Turns shifter events into gear numbers through a state machine with one state per gear, where
 * state 0 is neutral, and forwards each resulting gear to the vehicle's gearbox. SetVehicle
 * fetches the gearbox, builds the states and their transitions, and starts in neutral. NextGear
 * and GetCurrentGear need SetVehicle to have run first. An event with no transition leaves the
 * state unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
 
namespace VehicleDynamics
{
    [Serializable]
    public class GearboxStateMachine : IGearStateMachine, IVehicleReliant
    {
        private class State
        {
            public readonly int gear;
            
            private Dictionary<Event, State> transitions;
            
            public State(int gear)
            {
                this.gear = gear;
                this.transitions = new Dictionary<Event, State>();
            }
            
            public void AddTransition(Event e, State s)
            {
                // A second transition for the same event replaces the first.
                transitions[e] = s;
            }
            
            public State HandleEvent(Event e)
            {
                State state;
                if (transitions.TryGetValue(e, out state))
                {
                    return state;   
                }
                
                return this;
            }
            
            public void Dispose()
            {
                transitions.Clear();
                transitions = null;
            }
        }
        
        public enum Event
        {
            MiddleDown,
            FullDown,
            MiddleUp,
            FullUp
        }
        
        [SerializeField]
        private int gearCount = 5;
        private State[] gears;
        private State currentState;
        private IGearbox gearbox;

        private void CreateStateMachine()
        {
            CreateGearStates();
            SetupUpshift();
            SetupDownShift();
            SetupNeutral();

            var initialState = gears[0];
            currentState = initialState;
        }
        
        private void CreateGearStates()
        {
            // One extra slot holds neutral, so a gearCount of 5 gives states 0 to 5.
            var size = gearCount + 1;
            gears = new State[size];
            for (int i = 0; i < size; i++)
            {
                gears[i] = new State(i);
            }
        }

        private void SetupUpshift()
        {
            int max = gearCount + 1;
            // FullUp links gears 1 to gearCount-1 to the next gear up; the top gear has no FullUp
            // and stays put.
            for (int i = 1, iMax = max - 1; i < iMax; ++i)
            {
                State current = gears[i];
                State next = gears[i + 1];
                current.AddTransition(Event.FullUp, next);
            }
        }

        private void SetupDownShift()
        {
            const int min = 2;
            // FullDown links gearCount down to 2; gear 1 has no FullDown, and neutral's FullDown
            // is added in SetupNeutral.
            for (int i = gearCount, iMin = min; i >= iMin; --i)
            {
                State current = gears[i];
                State next = gears[i - 1];
                current.AddTransition(Event.FullDown, next);
            }
        }
        
        private void SetupNeutral()
        {
            
            // gearCount must be at least 2, because gears[2] is indexed here. From neutral,
            // FullDown selects 1 and FullUp selects 2; MiddleUp from 1 and MiddleDown from 2
            // return to neutral.
            var neutral = gears[0];
            var firstGear = gears[1];
            var secondGear = gears[2];
            firstGear.AddTransition(Event.MiddleUp, neutral);
            secondGear.AddTransition(Event.MiddleDown, neutral);
            neutral.AddTransition(Event.FullDown, firstGear);
            neutral.AddTransition(Event.FullUp, secondGear);
        }
        
        public int GetCurrentGear()
        {
            return currentState.gear;
        }
        
        public void NextGear(Event e)
        {
            this.currentState = this.currentState.HandleEvent(e);
            // The gearbox is told the gear after every event, even when the state did not change,
            // and the returned success flag is ignored; GearboxController refuses a repeat of the
            // current gear unless it reports neutral.
            gearbox.SetManualGear(currentState.gear);
        }
        
        public void Dispose()
        {
            for (int i = 0, length = gears.Length; i < length; i++)
            {
                gears[i].Dispose();
            }

            gears = null;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            gearbox = vehicle.GetInteriorComponent<IGearbox>();
            CreateStateMachine();
        }
    }
}
