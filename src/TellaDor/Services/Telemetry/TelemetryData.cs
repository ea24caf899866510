/*
 * Exposes one bus key's latest value as a header name, a string and a float for telemetry. The
 * public constructors store converter functions, either given directly or chosen by value type,
 * and then subscribe. The initial value is read first, so the accessors work before any change
 * arrives. Subclasses use the protected constructor, which stores no key, and override the
 * subscription and change handling for their own keys.
 */
using System;
using System.Globalization;
using UnityEngine;

namespace TellaDor.Services.Telemetry
{
    public class TelemetryData
    {
        private DataBusKey key;
        private Func<object, string> parseAction;
        private Func<object, float> toFloatAction;
        protected IDataBusService busService;
        protected string headerName;
        protected BabelSignal babelSignal;
        private DataBusObject data;

        /// <summary>
        /// Spanish formatting uses a decimal comma, so 1.5 becomes "1,5". This is why
        /// ToVector3String joins components with ";" rather than ",".
        /// </summary>
        protected static CultureInfo cultureInfo = new CultureInfo("es-ES");

        /// <summary>
        /// No subscription happens here, and each subclass must call SubscribeToBus itself after
        /// setting its own fields.
        /// </summary>
        protected TelemetryData(IDataBusService dataBusService, string headerName, BabelSignal babelSignal = null)
        {
            this.busService = dataBusService;
            this.headerName = headerName;
            this.babelSignal = babelSignal;
        }

        public TelemetryData(IDataBusService busService, DataBusKey key, string headerName, Func<object, string> parseAction, Func<object, float> toFloatAction, BabelSignal babelSignal = null)
        {
            this.busService = busService;
            this.key = key;
            this.headerName = headerName;
            this.babelSignal = babelSignal;
            this.parseAction = parseAction;
            this.toFloatAction = toFloatAction;
            SubscribeToBus();
        }

        /// <summary>
        /// For a type other than Vector3, float, int or bool, both converters are null, and the
        /// value accessors then throw NullReferenceException.
        /// </summary>
        public TelemetryData(IDataBusService busService, DataBusKey key, string headerName, Type type, BabelSignal babelSignal = null) : this(busService, key, headerName, ToStringMethod(type), ToValueMethod(type), babelSignal)
        {
        }

        protected virtual void SubscribeToBus()
        {
            // Reading before subscribing gives data a value, or an empty object when the read
            // fails, so accessors never dereference null.
            busService.TryRead(key, out data);
            if (ObjectUtil.IsNull(data))
            {
                data = new DataBusObject();
            }
            busService.SubscribeOnChangeValue(key, OnValueChanged);
        }

        /// <summary>
        /// Runs on the finaliser thread and unsubscribes only the single key; subclasses, made
        /// without one, keep their own finalisers for their keys.
        /// </summary>
        ~TelemetryData()
        {
            if (ObjectUtil.IsNotNull(key))
            {
                busService.UnsubscribeOnChangeValue(key, OnValueChanged);
            }
        }

        public virtual string ToHeaderString() => headerName;
        public virtual BabelSignal ToBabelSignal() => babelSignal;
        /// <summary>
        /// The converter receives only the stored object's Value, which is null for an empty
        /// DataBusObject. Each built-in converter maps null to zero.
        /// </summary>
        public virtual string ToValueString() => parseAction(data.Value);

        public virtual float ToValueFloat() => toFloatAction(data.Value);

        protected virtual void OnValueChanged(DataBusObject dataBusObject)
        {
            data = dataBusObject;
        }

        public static string ToVector3String(object value)
        {
            // Null becomes (0, 0, 0), giving "0;0;0".
            Vector3 vectorValue = ObjectUtil.IsNull(value) ? Vector3.zero : (Vector3)value;
            return ToFloatString(vectorValue.x) + ";" + ToFloatString(vectorValue.y) + ";" + ToFloatString(vectorValue.z);
        }

        public static string ToFloatString(object value) => ((ObjectUtil.IsNull(value) ? 0f : (float)value)).ToString(cultureInfo);

        public static string ToIntString(object value) => ((ObjectUtil.IsNull(value) ? 0 : (int)value)).ToString(cultureInfo);

        public static string ToBoolString(object value) => (ObjectUtil.IsNull(value) ? false : (bool)value) ? "1" : "0";

        /// <summary>
        /// Only the x component survives the conversion to a single float.
        /// </summary>
        public static float ToVector3Value(object value) => (ObjectUtil.IsNull(value) ? Vector3.zero : (Vector3)value).x;
        public static float ToFloatValue(object value) => ObjectUtil.IsNull(value) ? 0f : (float)value;
        public static float ToIntValue(object value) => ObjectUtil.IsNull(value) ? 0 : (int)value;
        public static float ToBoolValue(object value) => (ObjectUtil.IsNull(value) ? false : (bool)value) ? 1f : 0f;

        /// <summary>
        /// ToValueMethod below must cover the same four types, so that a supported type always gets
        /// both a string and a float converter.
        /// </summary>
        private static Func<object, string> ToStringMethod(Type type)
        {
            if (type == typeof(Vector3))
            {
                return ToVector3String;
            }
            else if (type == typeof(float))
            {
                return ToFloatString;
            }
            else if (type == typeof(int))
            {
                return ToIntString;
            }
            else if (type == typeof(bool))
            {
                return ToBoolString;
            }

            return null;
        }

        private static Func<object, float> ToValueMethod(Type type)
        {
            if (type == typeof(Vector3))
            {
                return ToVector3Value;
            }
            else if (type == typeof(float))
            {
                return ToFloatValue;
            }
            else if (type == typeof(int))
            {
                return ToIntValue;
            }
            else if (type == typeof(bool))
            {
                return ToBoolValue;
            }

            return null;
        }
    }
}
