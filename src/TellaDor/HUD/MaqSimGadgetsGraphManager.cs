/*
 * Graphs eight machine telemetry channels (the WL, BHL and BDZ boom and bucket positions, load
 * percent and ripper lift), each shown or hidden by its own UI toggle. CreateChannels registers
 * them in a fixed order that sets indices 0 to 7. Each channel takes the colour of the first Image
 * found under that toggle's parent, so recolouring the UI recolours the graph. Start connects
 * every toggle's onValueChanged to a handler that passes the fixed index and the toggle's current
 * isOn state to ShowChannel.
 */
using TellaDor.Services.Telemetry;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class MaqSimGadgetsGraphManager : TelemetryGraphManager
    {
        public Selectable WLBoomPositionToggle;
        public Selectable WLBucketPositionToggle;
        public Selectable BHLBoomPositionToggle;
        public Selectable BHLBucketPositionToggle;
        public Selectable LoadPercentToggle;
        public Selectable RipperLiftToggle;
        public Selectable BDZBoomPositionToggle;
        public Selectable BDZBucketToggle;

        /// <summary>
        /// Every field must hold a Toggle; the as-cast gives null for any other Selectable, and the
        /// listener call throws NullReferenceException.
        /// </summary>
        void Start()
        {
            (WLBoomPositionToggle as Toggle).onValueChanged.AddListener(OnWLBoomValueChanged);
            (WLBucketPositionToggle as Toggle).onValueChanged.AddListener(OnWLBucketValueChanged);
            (BHLBoomPositionToggle as Toggle).onValueChanged.AddListener(OnBHLBoomValueChanged);
            (BHLBucketPositionToggle as Toggle).onValueChanged.AddListener(OnBHLBucketValueChanged);
            (LoadPercentToggle as Toggle).onValueChanged.AddListener(OnLoadPercentValueChanged);

            (RipperLiftToggle as Toggle).onValueChanged.AddListener(OnRipperLiftValueChanged);
            (BDZBoomPositionToggle as Toggle).onValueChanged.AddListener(OnBDZBoomValueChanged);
            (BDZBucketToggle as Toggle).onValueChanged.AddListener(OnBDZBucketValueChanged);
        }

        protected override void CreateChannels()
        {
            // GetComponentInChildren searches the parent object itself before its descendants,
            // depth first, and only on active objects, so the first such Image supplies the
            // colour; with none found it returns null and reading color throws.
            Color graphColor = WLBoomPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.WLBoomPosition, false);
            graphColor = WLBucketPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.WLBucketPosition, false);
            // The BHL toggles feed the BLBoomPosition and BLBucketPosition telemetry ids, as
            // channels 2 and 3.
            graphColor = BHLBoomPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.BLBoomPosition, false);
            graphColor = BHLBucketPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.BLBucketPosition, false);
            graphColor = LoadPercentToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.CurrentLoadingPercent, true);
            // The resulting indices are 0 WL boom, 1 WL bucket, 2 BHL boom, 3 BHL bucket, 4 load
            // percent, 5 ripper lift, 6 BDZ boom, 7 BDZ bucket; the handlers below hard-code
            // these.
            graphColor = RipperLiftToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.RipperLift, false);
            graphColor = BDZBoomPositionToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.BDZBoomPosition, false);
            graphColor = BDZBucketToggle.gameObject.transform.parent.GetComponentInChildren<Image>().color;
            AddChannel(graphColor, TelemetryId.BDZBucketPosition, false);
        }

        void OnWLBoomValueChanged(bool status)
        {
            ShowChannel(0, (WLBoomPositionToggle as Toggle).isOn);
        }
        void OnWLBucketValueChanged(bool status)
        {
            ShowChannel(1, (WLBucketPositionToggle as Toggle).isOn);
        }

        void OnBHLBoomValueChanged(bool arg0)
        {
            ShowChannel(2, (BHLBoomPositionToggle as Toggle).isOn);
        }

        void OnBHLBucketValueChanged(bool arg0)
        {
            ShowChannel(3, (BHLBucketPositionToggle as Toggle).isOn);
        }

        void OnLoadPercentValueChanged(bool status)
        {
            ShowChannel(4, (LoadPercentToggle as Toggle).isOn);
        }

        /// <summary>
        /// This handler is declared out of index order; index 7 ties it to the BDZ bucket channel
        /// added last.
        /// </summary>
        void OnBDZBucketValueChanged(bool arg0)
        {
           ShowChannel(7, (BDZBucketToggle as Toggle).isOn);
        }

        void OnBDZBoomValueChanged(bool arg0)
        {
            ShowChannel(6, (BDZBoomPositionToggle as Toggle).isOn);
        }

        void OnRipperLiftValueChanged(bool arg0)
        {
            ShowChannel(5, (RipperLiftToggle as Toggle).isOn);
        }
    }
}
