/*
 * Common base for input modules that feed a vehicle. Init stores the vehicle and the input
 * service, and subclasses override FixedUpdate, Update, SetValue and Dispose as needed. Nested
 * serializable records map actions to values. The SetListValue helpers scan such a list and act on
 * the first entry whose button went down this frame. IsReady latches true once an input service is
 * present.
 */
using System;
using System.Collections.Generic;
using Rewired;
using TellaDor.Services;

namespace VehicleDynamics.Input
{
    public abstract class BaseInputModule
    {
        public bool enabled;

        //Referencia del vehiculo.
        protected IVehicle vehicle;
        //Referencia al servicio de Input.
        protected IInputService inputService;

        /// <summary>
        /// A latch: once set it is never cleared, so IsReady stops checking after the first
        /// success.
        /// </summary>
        protected bool isReady;

        [Serializable]
        public class InputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;
            public int value;

            public InputToValue(string name, int value, int actionId)
            {
                this.name = name;
                this.value = value;
                this.actionId = actionId;
            }
        }

        /// <summary>
        /// Groups several action ids under one value. Its parameterless constructor lets the
        /// serializer build instances.
        /// </summary>
        [Serializable]
        public class SeveralInputToValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int[] actionsId;

            public int value;

            public SeveralInputToValue()
            {
            }
        }

        [Serializable]
        public class InputToDefaultValue
        {
            public string name;
            [ActionIdProperty(typeof(RewiredActions))]
            public int actionId;

            public InputToDefaultValue(string name, int actionId)
            {
                this.name = name;
                this.actionId = actionId;
            }
        }

        public virtual void Init(IVehicle v, IInputService inputService)
        {
            vehicle = v;
            this.inputService = inputService;
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Reports ready only after Init has supplied a non-null input service. Later calls return
        /// the cached true without checking again.
        /// </summary>
        public virtual bool IsReady()
        {
            if (!isReady)
            {
                isReady = ObjectUtil.IsNotNull(inputService);
            }

            return isReady;
        }

        /// <summary>
        /// List order sets priority. If entries A(value 1) and B(value 3) both go down in the same
        /// frame, only A's 1 is written, because the loop breaks on the first match. If no button
        /// goes down, nothing is written and the previous value stays.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, int id)
        {
            foreach (InputToValue inputToValue in inputList)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    SetValue(id, inputToValue.value);
                    break;
                }
            }
        }

        /// <summary>
        /// Same first-match scan, but it hands the value to a callback instead of SetValue.
        /// </summary>
        protected void SetListValue(List<InputToValue> inputList, Action<int> doWithValue)
        {
            foreach (InputToValue inputToValue in inputList)
            {
                if (IsButtonDown(inputToValue.actionId))
                {
                    doWithValue(inputToValue.value);
                    break;
                }
            }
        }

        /// <summary>
        /// A no-op by default, so the id-based SetListValue has no effect unless a subclass
        /// overrides this.
        /// </summary>
        protected virtual void SetValue(int idValue, int value)
        {
        }

        /// <summary>
        /// GetButtonDown fires only in the frame the button goes down, so callers must poll it
        /// every frame. IsButton below is true for as long as the button is held.
        /// </summary>
        protected bool IsButtonDown(int actionId)
        {
            return inputService.GetButtonDown(actionId);
        }

        protected bool IsButton(int actionId)
        {
            return inputService.GetButton(actionId);
        }

        public virtual void Dispose()
        {
        }
    }
}
