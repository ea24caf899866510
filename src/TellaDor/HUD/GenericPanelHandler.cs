using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base for the dashboard panels of the simulator's own vehicle: they read the data bus and
    /// show the values on images (lamps), needles and texts. The panel follows the ignition key
    /// (-1 off, 0 on, above 0 starting) and the engine: when the key leaves -1 every lamp lights
    /// for a short lamp test, then the lamps show the bus values; with the key off they go dark.
    /// A subclass registers its lamps in InitDict, subscribes its keys in SubscribeToBus and
    /// shows its values in DisplayIndicators (bus values) and ForceDisplayIndicators (all on or
    /// all off).
    /// </summary>
    public abstract class GenericPanelHandler : AbstractHComponent
    {
        protected const int DEFAULT_ZERO = 0;

        /// <summary>
        /// Seconds the lamp test lasts after the key is turned on.
        /// </summary>
        protected const float InitialAnimationTime = 2f;

        [Inject] protected IDataBusService databus;
        [Inject] protected ICoroutineService coroutineService;
        [InjectOptional] protected IVehicleService vehicleService;

        /// <summary>
        /// The vehicle service under the other names the panels use.
        /// </summary>
        protected IVehicleService _vehicleService
        {
            get { return vehicleService; }
        }

        protected IVehicleService simulation
        {
            get { return vehicleService; }
        }

        /// <summary>
        /// Lamps by the bus key that lights them; one key can light several images.
        /// </summary>
        protected Dictionary<DataBusKey, List<Image>> sprites = new Dictionary<DataBusKey, List<Image>>();

        /// <summary>
        /// Set by a subclass once it has everything it needs; until then showing the component
        /// does not set the initial values.
        /// </summary>
        protected bool Initialized;

        public float NeedleVelocity = 5f;

        private bool _isEngineRunning;
        private int _keyState = -1;
        private bool _isInitialAnimation;
        private bool _subscribed;
        private IEnumerator _initialAnimation;
        private readonly List<IEnumerator> _needleCoroutines = new List<IEnumerator>();

        protected virtual bool IsEngineRunning
        {
            get { return _isEngineRunning; }
            set { _isEngineRunning = value; }
        }

        protected virtual int KeyState
        {
            get { return _keyState; }
            set { _keyState = value; }
        }

        protected virtual bool IsInitialAnimation
        {
            get { return _isInitialAnimation; }
            set { _isInitialAnimation = value; }
        }

        /// <summary>
        /// True while the dashboard is lit: with the engine running or the key at 0, and not
        /// during the lamp test.
        /// </summary>
        protected bool IsPanelOn
        {
            get { return !IsInitialAnimation && (IsEngineRunning || KeyState == 0); }
        }

        /// <summary>
        /// Takes the key and engine state from the bus, registers the lamps and subscribes to the
        /// bus.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            KeyState = GetValue(DataBusKey.IgnitionKey, -1);
            IsEngineRunning = GetValue(DataBusKey.EngineRunning, false);
            IsInitialAnimation = false;

            sprites.Clear();
            InitDict();

            if (!_subscribed)
            {
                SubscribeToBus();
                _subscribed = true;
            }
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (Initialized)
            {
                SetInitialValues();
            }
        }

        /// <summary>
        /// Registers the lamps in sprites; the base registers none.
        /// </summary>
        protected virtual void InitDict()
        {
        }

        protected void AddSprite(DataBusKey key, Image sprite)
        {
            List<Image> images;

            if (!sprites.TryGetValue(key, out images))
            {
                images = new List<Image>();
                sprites.Add(key, images);
            }

            images.Add(sprite);
        }

        protected virtual void SubscribeToBus()
        {
            databus.SubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
            databus.SubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        protected virtual void UnsubscribeToBus()
        {
            databus.UnsubscribeOnChangeValue(DataBusKey.IgnitionKey, OnIgnitionKey);
            databus.UnsubscribeOnChangeValue(DataBusKey.EngineRunning, OnEngineRunning);
        }

        /// <summary>
        /// Shows the state the bus holds now: the bus values while the panel is lit, everything
        /// off otherwise.
        /// </summary>
        protected virtual void SetInitialValues()
        {
            KeyState = GetValue(DataBusKey.IgnitionKey, KeyState);
            IsEngineRunning = GetValue(DataBusKey.EngineRunning, IsEngineRunning);

            if (IsPanelOn)
            {
                DisplayIndicators(false);
            }
            else
            {
                ForceDisplayIndicators(false);
            }
        }

        /// <summary>
        /// Starts the lamp test when the key leaves -1 and turns everything off when it returns
        /// to -1.
        /// </summary>
        protected virtual void OnIgnitionKey(DataBusObject dataBusObject)
        {
            int previous = KeyState;
            KeyState = ToInt(dataBusObject.Value);

            if (previous == -1 && KeyState != -1)
            {
                StopInitialAnimation();
                _initialAnimation = InitialAnimation(InitialAnimationTime);
                StartCoroutine(_initialAnimation);
            }
            else if (previous != -1 && KeyState == -1)
            {
                StopInitialAnimation();
                IsInitialAnimation = false;
                ForceDisplayIndicators(false);
            }
        }

        protected virtual void OnEngineRunning(DataBusObject dataBusObject)
        {
            IsEngineRunning = ToBool(dataBusObject.Value);

            if (!IsInitialAnimation && KeyState != -1)
            {
                DisplayIndicators(false);
            }
        }

        private IEnumerator InitialAnimation(float seconds)
        {
            IsInitialAnimation = true;
            ForceDisplayIndicators(true);
            yield return new WaitForSeconds(seconds);
            IsInitialAnimation = false;
            _initialAnimation = null;
            DisplayIndicators(false);
        }

        private void StopInitialAnimation()
        {
            if (_initialAnimation != null)
            {
                StopCoroutine(_initialAnimation);
                _initialAnimation = null;
            }
        }

        /// <summary>
        /// Shows each registered lamp with its bus value; a key the bus lacks shows state.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            foreach (KeyValuePair<DataBusKey, List<Image>> pair in sprites)
            {
                bool value = GetValue(pair.Key, state);

                foreach (Image sprite in pair.Value)
                {
                    SetActive(sprite, value);
                }
            }
        }

        /// <summary>
        /// Turns every registered lamp on or off, whatever the bus holds.
        /// </summary>
        protected virtual void ForceDisplayIndicators(bool state)
        {
            foreach (List<Image> images in sprites.Values)
            {
                foreach (Image sprite in images)
                {
                    SetActive(sprite, state);
                }
            }
        }

        /// <summary>
        /// Lights the lamps of the key when its value is on, while the panel is lit.
        /// </summary>
        protected virtual void ApplyOnPanel(DataBusObject dataBusObject)
        {
            ApplyOnPanel(dataBusObject, false);
        }

        /// <summary>
        /// Lights the lamps of the key when its value is off (a lamp that warns of a system that
        /// is not active), while the panel is lit.
        /// </summary>
        protected virtual void ApplyReverseOnPanel(DataBusObject dataBusObject)
        {
            ApplyOnPanel(dataBusObject, true);
        }

        private void ApplyOnPanel(DataBusObject dataBusObject, bool reverse)
        {
            List<Image> images;

            if (!IsPanelOn || !sprites.TryGetValue(dataBusObject.Id, out images))
                return;

            bool value = ToBool(dataBusObject.Value) != reverse;

            foreach (Image sprite in images)
            {
                SetActive(sprite, value);
            }
        }

        /// <summary>
        /// Shows or hides a graphic through its alpha, so its object stays active.
        /// </summary>
        protected void SetActive(Graphic sprite, bool state)
        {
            if (sprite == null)
                return;

            Color color = sprite.color;
            color.a = state ? 1f : 0f;
            sprite.color = color;
        }

        protected void SetActive(GameObject gameObject, bool state)
        {
            if (gameObject != null)
                gameObject.SetActive(state);
        }

        protected void SetImagesActive(Image[] images, bool state)
        {
            if (images == null)
                return;

            foreach (Image image in images)
            {
                SetActive(image, state);
            }
        }

        /// <summary>
        /// The bus value of the key as T, or defaultValue when the bus lacks it or holds another
        /// kind of value.
        /// </summary>
        protected T GetValue<T>(DataBusKey key, T defaultValue)
        {
            DataBusObject data;

            if (databus != null && databus.TryRead(key, out data) && data != null)
            {
                return ConvertValue(data.Value, defaultValue);
            }

            return defaultValue;
        }

        /// <summary>
        /// True when the bus holds the key with an on value.
        /// </summary>
        protected bool TryRead(DataBusKey key)
        {
            return GetValue(key, false);
        }

        protected bool IsAnyLightOn()
        {
            return TryRead(DataBusKey.PositionLights) || TryRead(DataBusKey.BeamLights) || TryRead(DataBusKey.FullBeamLights);
        }

        #region Needles

        public float NeedleValueFor(DataBusKey id)
        {
            return GetValue(id, 0f);
        }

        /// <summary>
        /// Moves the needle towards the value every frame until the component goes away.
        /// </summary>
        protected virtual void RegisterNeedle(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            IEnumerator coroutine = SmoothRotation(needle, needleValue);
            _needleCoroutines.Add(coroutine);
            StartCoroutine(coroutine);
        }

        protected void UnregisterNeedles()
        {
            foreach (IEnumerator coroutine in _needleCoroutines)
            {
                StopCoroutine(coroutine);
            }

            _needleCoroutines.Clear();
        }

        protected IEnumerator SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);

            while (true)
            {
                float destinationValue = KeepAngleInBounds(CalculateRotation(needle, CalculateNeedleValue(needle, needleValue)));
                yield return null;

                if (Mathf.Abs(destinationValue - currentValue) < 0.1f)
                {
                    currentValue = destinationValue;
                }
                else
                {
                    float velocity = needle.Velocity != 0f ? needle.Velocity : NeedleVelocity;
                    currentValue = KeepAngleInBounds(Mathf.Lerp(currentValue, destinationValue, velocity * Time.deltaTime));
                }

                SetRotation(needle.Pivot, currentValue);
            }
        }

        /// <summary>
        /// Linear map from the needle's value range to its rotation range.
        /// </summary>
        public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            float degreesPerUnit = (needle.MaxValueRotation - needle.MinValueRotation) / (needle.MaxValue - needle.MinValue);

            return needle.MinValueRotation + degreesPerUnit * (value - needle.MinValue);
        }

        /// <summary>
        /// The absolute value clamped to the needle's range.
        /// </summary>
        public float CalculateNeedleValue(AbstractHComponentDescriptor.Needle needle, Func<float> value)
        {
            return Mathf.Clamp(Mathf.Abs(value()), needle.MinValue, needle.MaxValue);
        }

        public void SetRotation(Transform pivot, float rotation)
        {
            if (pivot)
            {
                pivot.localEulerAngles = Vector3.forward * rotation;
            }
        }

        /// <summary>
        /// Brings an angle into (-180, 180], e.g. 350 becomes -10.
        /// </summary>
        public float KeepAngleInBounds(float currentValue)
        {
            while (currentValue > 180f)
                currentValue -= 360f;

            while (currentValue < -180f)
                currentValue += 360f;

            return currentValue;
        }

        #endregion

        /// <summary>
        /// Stops listening to the bus and stops the needles and the lamp test; runs when the
        /// component is destroyed.
        /// </summary>
        protected virtual void Close()
        {
            if (_subscribed && databus != null)
            {
                UnsubscribeToBus();
            }

            _subscribed = false;
            StopInitialAnimation();
            UnregisterNeedles();
        }

        protected virtual void OnDestroy()
        {
            Close();
        }

        #region Conversions

        protected static bool ToBool(object value)
        {
            if (value is bool)
                return (bool) value;

            if (value is IConvertible)
            {
                try
                {
                    return Convert.ToDouble(value) != 0d;
                }
                catch (Exception)
                {
                    return false;
                }
            }

            return false;
        }

        protected static int ToInt(object value)
        {
            if (value is int)
                return (int) value;

            return ConvertValue(value, 0);
        }

        protected static T ConvertValue<T>(object value, T defaultValue)
        {
            if (value is T)
                return (T) value;

            if (typeof(T) == typeof(bool) && value != null)
                return (T) (object) ToBool(value);

            if (value is IConvertible)
            {
                try
                {
                    Type target = typeof(T);

                    if (target.IsEnum)
                        return (T) Enum.ToObject(target, Convert.ToInt32(value));

                    return (T) Convert.ChangeType(value, target);
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }

            return defaultValue;
        }

        #endregion
    }
}
