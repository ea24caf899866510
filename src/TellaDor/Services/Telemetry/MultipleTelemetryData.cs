/*
 * Combines several bus keys into one telemetry value. The constructor seeds a dictionary with each
 * key's current value, or an empty object when none can be read, and subscribes to every key.
 * Later changes overwrite the matching entry. The string and float accessors pass all stored
 * values, as an array, to caller-supplied functions. The static evaluators are ready-made
 * functions of that shape: AND, OR, first or last true position, and maximum.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class MultipleTelemetryData : TelemetryData
    {
        private Func<object[], string> parseAction;
        private Func<object[], float> valueAction;
        private Dictionary<DataBusKey, DataBusObject> busData;

        public MultipleTelemetryData(IDataBusService busService, DataBusKey[] keys, string headerName, Func<object[], string> parseAction, Func<object[], float> valueAction, BabelSignal babelSignal = null) : base(busService, headerName, babelSignal)
        {
            busData = new Dictionary<DataBusKey, DataBusObject>();

            DataBusObject data;
            foreach (var key in keys)
            {
                // A failed read leaves data null, so an empty DataBusObject is stored instead and
                // the evaluators see a null Value.
                busService.TryRead(key, out data);
                if (ObjectUtil.IsNull(data))
                {
                    data = new DataBusObject();
                }
                // Dictionary.Add throws ArgumentException if the same key appears twice in keys.
                busData.Add(key, data);
            }

            this.parseAction = parseAction;
            this.valueAction = valueAction;

            SubscribeToBus();
        }

        ~MultipleTelemetryData()
        {
            var keys = busData.Keys;
            foreach (var key in keys)
            {
                busService.UnsubscribeOnChangeValue(key, OnValueChanged);
            }
        }

        protected override void SubscribeToBus()
        {
            var keys = busData.Keys;
            foreach (var key in keys)
            {
                busService.SubscribeOnChangeValue(key, OnValueChanged);
            }
        }

        protected override void OnValueChanged(DataBusObject dataBusObject)
        {
            // The indexer adds a new entry if the object's Id is not among the constructor's keys,
            // which would lengthen the arrays the evaluators receive.
            busData[dataBusObject.Id] = dataBusObject;
        }

        public override string ToValueString()
        {
            // Values are passed in the dictionary's enumeration order, and the position evaluators
            // treat index i as the i-th entry of that order.
            return parseAction(busData.Values.Select(busObject => busObject.Value).ToArray());
        }

        public override float ToValueFloat()
        {
            return valueAction(busData.Values.Select(busObject => busObject.Value).ToArray());
        }

        /// <summary>
        /// With an empty or all-null array this formats negative infinity.
        /// </summary>
        public static string EvaluateSimpleFloatToString(object[] value) => EvaluatAsHigherValue(value).ToString(cultureInfo);

        public static string EvaluateAsANDString(object[] value)
        {
            // A null counts as false, so the result is "1" only when every value is true, and also
            // for an empty array.
            return !value.Any(val => ObjectUtil.IsNull(val) || !(bool)val) ? "1" : "0";
        }

        public static string EvaluateAsORString(object[] value)
        {
            // Returns "1" if any non-null value is true. An empty array gives "0".
            return !value.Any(val => ObjectUtil.IsNotNull(val) && (bool)val) ? "0" : "1";
        }

        public static string EvaluatePositionString(object[] value)
        {
            // Later matches overwrite earlier ones, so [false, true, true] gives "3".
            string result = "0";
            for (int i = 0; i < value.Length; i++)
            {
                if (ObjectUtil.IsNotNull(value[i]) && (bool)value[i])
                    result = (i + 1).ToString();
            }
            return result;
        }


        public static float EvaluateAsANDFloat(object[] value)
        {
            return !value.Any(val => ObjectUtil.IsNull(val) || !(bool)val) ? 1f : 0f;
        }


        public static float EvaluateAsORFloat(object[] value)
        {
            return !value.Any(val => ObjectUtil.IsNotNull(val) && (bool)val) ? 0f : 1f;
        }

        
        /// <summary>
        /// Returns on the first true value, so [false, true, true] gives 2, where the priority
        /// variant below gives 3.
        /// </summary>
        public static float EvaluatAsIncrementalValueDependingOnPosition(object[] value)
        {
            for (int i = 0; i < value.Length; i++)
            {
                if (ObjectUtil.IsNotNull(value[i]) && (bool)value[i])
                    return i + 1;
            }

            return 0;
        }
        
        public static float EvaluatAsIncrementalValueDependingOnPositionPriority(object[] value)
        {
            var result = 0f;
            for (int i = 0; i < value.Length; i++)
            {
                if (ObjectUtil.IsNotNull(value[i]) && (bool)value[i])
                    result = i + 1;
            }

            return result;
        }

        public static float EvaluatAsHigherValue(object[] value)
        {
            // Starting at negative infinity lets any real value replace it. Non-null entries must
            // be boxed floats, or unboxing throws.
            float result = -Mathf.Infinity;
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == null) 
                    continue;
                
                float floatVal = (float)value[i];
                if (floatVal > result) 
                    result = floatVal;
            }
            return result;
        }
    }
}
