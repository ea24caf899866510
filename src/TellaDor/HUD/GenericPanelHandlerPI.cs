using System;
using System.Collections;
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Instructor-side twin of GenericPanelHandler: the same dashboard panels, fed by the
    /// telemetry of the student's vehicle instead of the local data bus. Telemetry has no change
    /// events, so Update polls the ignition key and the engine and calls OnIgnitionKey and
    /// OnEngineRunning when they change; the subclasses poll their own values the same way.
    /// </summary>
    public abstract class GenericPanelHandlerPI : AbstractHComponent
    {
        protected const int DEFAULT_ZERO = 0;

        /// <summary>
        /// Seconds the lamp test lasts after the key is turned on.
        /// </summary>
        protected const float InitialAnimationTime = 2f;

        [Inject] protected ITelemetryService _telemetryService;
        [Inject] protected ICoroutineService coroutineService;
        [InjectOptional] protected IVehicleService _vehicleService;

        /// <summary>
        /// Lamps by the telemetry value that lights them; one value can light several images.
        /// </summary>
        protected Dictionary<TelemetryId, List<Image>> sprites = new Dictionary<TelemetryId, List<Image>>();

        /// <summary>
        /// Set by a subclass once it has everything it needs; until then nothing is polled.
        /// </summary>
        protected bool Initialized;

        public float NeedleVelocity = 5f;

        private bool _isEngineRunning;
        private int _keyState = -1;
        private bool _isInitialAnimation;
        private bool _hasPolled;
        private int _lastKeyState;
        private bool _lastEngineRunning;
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

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            KeyState = GetValue(TelemetryId.IgnitionKey, -1);
            IsEngineRunning = GetValue(TelemetryId.EngineRunning, false);
            IsInitialAnimation = false;

            sprites.Clear();
            InitDict();
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (Initialized)
            {
                SetInitialValues();
            }
        }

        protected virtual void InitDict()
        {
        }

        protected void AddSprite(TelemetryId id, Image sprite)
        {
            List<Image> images;

            if (!sprites.TryGetValue(id, out images))
            {
                images = new List<Image>();
                sprites.Add(id, images);
            }

            images.Add(sprite);
        }

        /// <summary>
        /// Polls the ignition key and the engine and reports their changes.
        /// </summary>
        protected virtual void Update()
        {
            if (!Initialized || _telemetryService == null)
                return;

            float value;
            int keyState = _telemetryService.TryGetValue(TelemetryId.IgnitionKey, out value) ? (int) value : KeyState;
            bool engineRunning = _telemetryService.TryGetValue(TelemetryId.EngineRunning, out value) ? value != 0f : IsEngineRunning;

            if (!_hasPolled)
            {
                _hasPolled = true;
                _lastKeyState = KeyState;
                _lastEngineRunning = IsEngineRunning;
            }

            if (keyState != _lastKeyState)
            {
                _lastKeyState = keyState;
                OnIgnitionKey(keyState);
            }

            if (engineRunning != _lastEngineRunning)
            {
                _lastEngineRunning = engineRunning;
                OnEngineRunning(engineRunning);
            }
        }

        /// <summary>
        /// Shows the state the telemetry holds now: the values while the panel is lit, everything
        /// off otherwise.
        /// </summary>
        protected virtual void SetInitialValues()
        {
            KeyState = GetValue(TelemetryId.IgnitionKey, KeyState);
            IsEngineRunning = GetValue(TelemetryId.EngineRunning, IsEngineRunning);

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
        protected virtual void OnIgnitionKey(int keyState)
        {
            int previous = KeyState;
            KeyState = keyState;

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

        protected virtual void OnEngineRunning(bool isEngineRunning)
        {
            IsEngineRunning = isEngineRunning;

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
        /// Shows each registered lamp with its telemetry value; a value not sent shows state.
        /// </summary>
        protected virtual void DisplayIndicators(bool state)
        {
            foreach (KeyValuePair<TelemetryId, List<Image>> pair in sprites)
            {
                bool value = GetValue(pair.Key, state);

                foreach (Image sprite in pair.Value)
                {
                    SetActive(sprite, value);
                }
            }
        }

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
        /// Shows the lamps of the id with its current telemetry value.
        /// </summary>
        protected void ApplyOnPanel(TelemetryId id)
        {
            float value;

            if (_telemetryService.TryGetValue(id, out value))
            {
                ApplyOnPanel(id, value);
            }
        }

        /// <summary>
        /// Lights the lamps of the id when the value is on, while the panel is lit.
        /// </summary>
        protected virtual void ApplyOnPanel(TelemetryId id, float value)
        {
            ApplyOnPanel(id, value, false);
        }

        /// <summary>
        /// Lights the lamps of the id when the value is off, while the panel is lit.
        /// </summary>
        protected virtual void ApplyReverseOnPanel(TelemetryId id, float value)
        {
            ApplyOnPanel(id, value, true);
        }

        private void ApplyOnPanel(TelemetryId id, float value, bool reverse)
        {
            List<Image> images;

            if (!IsPanelOn || !sprites.TryGetValue(id, out images))
                return;

            bool on = (bool) ParseDataToT(value, typeof(bool)) != reverse;

            foreach (Image sprite in images)
            {
                SetActive(sprite, on);
            }
        }

        /// <summary>
        /// Telemetry sends every value as a float: this gives it back as the type it stands for
        /// (a bool is on when not 0, an int or enum is truncated).
        /// </summary>
        protected object ParseDataToT(float value, Type type)
        {
            if (type == typeof(bool))
                return value != 0f;

            if (type == typeof(float))
                return value;

            if (type.IsEnum)
                return Enum.ToObject(type, (int) value);

            return Convert.ChangeType(value, type);
        }

        /// <summary>
        /// The telemetry value of the id as T, or defaultValue when it is not sent.
        /// </summary>
        protected T GetValue<T>(TelemetryId id, T defaultValue)
        {
            float value;

            if (_telemetryService != null && _telemetryService.TryGetValue(id, out value))
            {
                try
                {
                    return (T) ParseDataToT(value, typeof(T));
                }
                catch (Exception)
                {
                    return defaultValue;
                }
            }

            return defaultValue;
        }

        /// <summary>
        /// True when the telemetry sends the id with an on value.
        /// </summary>
        protected bool TryRead(TelemetryId id)
        {
            return GetValue(id, false);
        }

        protected bool IsAnyLightOn()
        {
            return TryRead(TelemetryId.PositionLights) || TryRead(TelemetryId.DipLights) || TryRead(TelemetryId.HighBeam);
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

        #region Needles

        public float NeedleValueFor(TelemetryId id)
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

        protected IEnumerator SmoothRotation(AbstractHComponentDescriptor.Needle needle, Func<float> needleValue)
        {
            float currentValue = KeepAngleInBounds(needle.Pivot.localEulerAngles.z);

            while (true)
            {
                float destinationValue = KeepAngleInBounds(CalculateRotation(needle, Mathf.Clamp(Mathf.Abs(needleValue()), needle.MinValue, needle.MaxValue)));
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

                if (needle.Pivot)
                {
                    needle.Pivot.localEulerAngles = Vector3.forward * currentValue;
                }
            }
        }

        public float CalculateRotation(AbstractHComponentDescriptor.Needle needle, float value)
        {
            float degreesPerUnit = (needle.MaxValueRotation - needle.MinValueRotation) / (needle.MaxValue - needle.MinValue);

            return needle.MinValueRotation + degreesPerUnit * (value - needle.MinValue);
        }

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
        /// Stops the needles and the lamp test; runs when the component is destroyed.
        /// </summary>
        protected virtual void Close()
        {
            StopInitialAnimation();

            foreach (IEnumerator coroutine in _needleCoroutines)
            {
                StopCoroutine(coroutine);
            }

            _needleCoroutines.Clear();
        }

        protected virtual void OnDestroy()
        {
            Close();
        }
    }
}
