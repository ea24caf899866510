using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.Services.Telemetry
{
    /// <summary>
    /// Base for the instructor's telemetry graphs: each channel plots one telemetry value against
    /// time on the graph, and each value text shows one telemetry value as it is now. A subclass
    /// declares its channels in CreateChannels, in order, and its toggles show and hide them by
    /// that position.
    /// </summary>
    public abstract class TelemetryGraphManager : MonoBehaviour
    {
        [Inject] protected ITelemetryService _telemetryService;

        /// <summary>
        /// Graph the channels are drawn on.
        /// </summary>
        [SerializeField] protected Graph graph;

        /// <summary>
        /// Seconds between two samples.
        /// </summary>
        [SerializeField] protected float sampleInterval = 0.1f;

        /// <summary>
        /// Format of the value texts.
        /// </summary>
        [SerializeField] protected string valueFormat = "0.0";

        private readonly List<TelemetryId> _channels = new List<TelemetryId>();
        private readonly List<KeyValuePair<Text, TelemetryId>> _values = new List<KeyValuePair<Text, TelemetryId>>();
        private readonly Dictionary<int, bool> _visibility = new Dictionary<int, bool>();

        private bool _channelsCreated;
        private float _elapsed;
        private float _nextSample;

        /// <summary>
        /// Declares the channels with AddChannel and the value texts with AddValue.
        /// </summary>
        protected abstract void CreateChannels();

        /// <summary>
        /// Adds a channel at the next position; useSecondYaxis draws it against the right axis,
        /// for values on another scale.
        /// </summary>
        protected void AddChannel(Color color, TelemetryId id, bool useSecondYaxis)
        {
            int channel = _channels.Count;
            _channels.Add(id);

            if (graph != null)
            {
                graph.CreateChannel(channel, color, useSecondYaxis);

                bool visible;

                if (_visibility.TryGetValue(channel, out visible))
                    graph.SetChannelVisible(channel, visible);
            }
        }

        protected void AddValue(Text text, TelemetryId id)
        {
            _values.Add(new KeyValuePair<Text, TelemetryId>(text, id));
        }

        /// <summary>
        /// Shows or hides the channel at that position; a channel not created yet takes the
        /// state when it is.
        /// </summary>
        protected void ShowChannel(int channel, bool visible)
        {
            _visibility[channel] = visible;

            if (graph != null && channel < _channels.Count)
                graph.SetChannelVisible(channel, visible);
        }

        /// <summary>
        /// Creates the channels on the first frame, once every object has woken, then samples the
        /// telemetry every sampleInterval seconds.
        /// </summary>
        protected virtual void Update()
        {
            if (!_channelsCreated)
            {
                _channelsCreated = true;
                CreateChannels();
            }

            if (_telemetryService == null)
                return;

            _elapsed += Time.deltaTime;

            if (_elapsed < _nextSample)
                return;

            _nextSample = _elapsed + sampleInterval;

            float value;

            for (int i = 0; i < _channels.Count; i++)
            {
                if (graph != null && _telemetryService.TryGetValue(_channels[i], out value))
                    graph.AddPoint(i, new Vector2(_elapsed, value));
            }

            foreach (KeyValuePair<Text, TelemetryId> pair in _values)
            {
                if (pair.Key != null && _telemetryService.TryGetValue(pair.Value, out value))
                    pair.Key.text = value.ToString(valueFormat);
            }

            if (graph != null && _channels.Count > 0)
                graph.Refresh();
        }
    }
}
