/*
 * Lists infractions as row buttons and shows current and maximum security and efficiency points.
 * The maximums are read once at initialization. In replay, all recorded infractions are added in
 * list order. Live, each new infraction is added at the top, so the newest comes first. Point
 * updates are subscribed in both modes, and OnDestroy removes exactly the subscriptions that
 * InitializeComponent added.
 */
using UnityEngine;
using Zenject;
using TellaDor.SimulatorModes;
using TellaDor.Services.Infraction;

namespace TellaDor.HUD
{
    public class HCOM_PI_InfractionsTable : AbstractHComponent
    {
        private HDES_PI_InfractionsTable _descriptor;
        /// <summary>
        /// A maximum of zero or less marks the category as unused: its label is hidden and its
        /// value is never updated.
        /// </summary>
        private int _maxEfficiencyPoints;
        private int _maxSecurityPoints;

        [Inject] IInfractionService _infractionService;
        [Inject] Services.IContextService _contextService;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            _descriptor = (HDES_PI_InfractionsTable)descriptor;

            SetInitialValues();

            if (simulatorModes.IsReplayMode())
            {
                InitializeInfractionList();
            }
            else
            {
                _infractionService.SubscribeAnyInfraction(OnInfraction);
            }
            _infractionService.SubscribeInfractionPoints(OnInfractionPoints);

        }

        private void InitializeInfractionList()
        {
            var infractionsList = _infractionService.GetInfractionList();
            foreach(InfractionEventData infraction in infractionsList)
            {
                OnInfractionReplay(infraction);
            }
        }

        private void SetInitialValues()
        {
            _maxEfficiencyPoints = _infractionService.EfficiencyMaxPoints;
            _maxSecurityPoints = _infractionService.SecurityMaxPoints;
        }

        public override void ShowComponent(object screenData)
        {
            if (_maxSecurityPoints > 0)
            {
                _descriptor.securityPointsText.text = "SECURITY POINTS"; 
                // Before any point update arrives, the score shows full marks, e.g. "100/100".
                _descriptor.securitypoints.text = _maxSecurityPoints.ToString() + "/" + _maxSecurityPoints.ToString();
            }
            else
            {
                // Only the label object is hidden; the value text is left as the prefab has it.
                _descriptor.securityPointsText.gameObject.SetActive(false);
            }

            if (_maxEfficiencyPoints > 0)
            {
                _descriptor.efficiencyPointsText.text = "EFFICIENCY POINTS"; 
                _descriptor.efficiencyPoints.text = _maxEfficiencyPoints.ToString() + "/" + _maxEfficiencyPoints.ToString();
            }
            else
            {
                _descriptor.efficiencyPointsText.gameObject.SetActive(false);
            }

            
        }

        /// <summary>
        /// Example: a maximum of 100 and a current security score of 80 show "80/100".
        /// </summary>
        private void OnInfractionPoints(InfractionPointsData infractionPointsData)
        {
            
            if (_maxSecurityPoints > 0)
            {
                _descriptor.securitypoints.text = infractionPointsData.CurrentSecurityPoints.ToString() + "/" + _maxSecurityPoints.ToString();
            }
            if (_maxEfficiencyPoints > 0)
            {
                _descriptor.efficiencyPoints.text = infractionPointsData.CurrentEfficiencyPoints.ToString() + "/" + _maxEfficiencyPoints.ToString();
            }
        }

        private void OnInfraction(InfractionEventData infractionEventData)
        {
            var infractionRowGo = CreateInfractionButton();
            // Moving the row to the first sibling puts live infractions newest first; replay rows
            // keep list order.
            infractionRowGo.transform.SetAsFirstSibling();

            InfractionInitialize(infractionEventData, infractionRowGo);
        }

        private void OnInfractionReplay(InfractionEventData infractionEventData)
        {
            var infractionRowGo = CreateInfractionButton();

            InfractionInitialize(infractionEventData, infractionRowGo);
        }

        private GameObject CreateInfractionButton()
        {
            // The row is instantiated through the container, so its injected fields, such as the
            // optional replay service, are filled.
            var infractionRowGo = _container.InstantiatePrefab(_descriptor.infractionsTextGO);
            infractionRowGo.transform.SetParent(_descriptor.scrollViewContent.transform);
            return infractionRowGo;
        }

        private void InfractionInitialize(InfractionEventData infractionEventData, GameObject infractionRowGo)
        {
            // The row's descriptors are loaded before Initialize fills their icon, time and
            // message.
            LoadDescriptorsToComponents(infractionRowGo);
            infractionRowGo.GetComponent<HCOM_PI_InfractionRowButton>().Initialize(infractionEventData);
        }

        private void OnDestroy()
        {
            // Matches the mode check used when subscribing, so only a handler that was added is
            // removed.
            if (!simulatorModes.IsReplayMode())
            {
                _infractionService.UnSubscribeAnyInfraction(OnInfraction);
            }
            _infractionService.UnSubscribeInfractionPoints(OnInfractionPoints);
        }
    }
}
