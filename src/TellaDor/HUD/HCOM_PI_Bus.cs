/*
 * Drives the instructor panel's bus request buttons: stop and upload requests for common
 * passengers and, on adapted vehicles, for handicapped passengers, plus a release-all button.
 * Network events from the passenger service call the setters with true, and an instructor click on
 * a single request button calls its own setter with false. ShowComponent wires the button click
 * events and the three service events, and OnDisable removes the same set. Both skip everything
 * when Available is false. Handicapped buttons are wired only on adapted vehicles; otherwise their
 * parent objects are hidden.
 */
using TellaDor.Services;
using TellaDor.Services.Passengers;
using System;
using UnityEngine;
using UnityEngine.UI;
using VehicleDynamics;
using Zenject;

namespace TellaDor.HUD
{ 
    public class HCOM_PI_Bus : InstructorHComponent
    {
        [Inject] private IVehicleService vehicleService;
        [InjectOptional] private IPIPassengersService passengersService;
        private HDES_PI_Bus busDescriptor;

        /// <summary>
        /// Read once from the vehicle's remote HUD configuration during initialization. It decides
        /// whether handicapped buttons are wired or hidden and whether handicapped network requests
        /// are ever applied.
        /// </summary>
        private bool isAdaptedForHandicapped;

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            busDescriptor = (HDES_PI_Bus)descriptor;

            isAdaptedForHandicapped = vehicleService.RemoteStaticInfo.HudConfigurationParameters.IsAdaptedForHandicapped;
        }

        protected override void CheckCategoryAvailability()
        {
            // Availability follows the passenger service's bus system flag; ShowComponent and
            // OnDisable return early when it is false.
            Available = passengersService.BusSystemAvailable;
        }

        public override void ShowComponent(object screenData)
        {
            base.ShowComponent(screenData);

            if (!Available)
                return;

            busDescriptor.StopRequestedForCommonSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            busDescriptor.UploadRequestedForCommonSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            busDescriptor.ReleaseRequestsSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;

            if (isAdaptedForHandicapped)
            {
                busDescriptor.StopRequestedForHandicappedSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
                busDescriptor.UploadRequestedForHandicappedSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton += OnClickPIButton;
            }
            else
            {
                // The parent is deactivated, which hides the button together with its container
                // rather than just the selectable.
                busDescriptor.StopRequestedForHandicappedSelectable.transform.parent.gameObject.SetActive(false);
                busDescriptor.UploadRequestedForHandicappedSelectable.transform.parent.gameObject.SetActive(false);
            }

            passengersService.OnNetRequestBusStop += ReceiveReleaseStopRequested;
            passengersService.OnNetUploadRequested += ReceiveReleaseUploadRequested;
            passengersService.OnNetReleaseAllPassengersRequests += ReceiveReleasePassengersRequests;

        }

        /// <summary>
        /// Every wired button routes here, and the sender is matched by reference against the
        /// descriptor's selectables. The release button goes through the same path as the network
        /// release-all event, while each other button calls only its own setter with false.
        /// </summary>
        private void OnClickPIButton(Selectable obj)
        {
            if (obj != null)
            {
                if (obj == busDescriptor.ReleaseRequestsSelectable)
                {
                    ReceiveReleasePassengersRequests();
                }
                else if (obj == busDescriptor.StopRequestedForCommonSelectable)
                {
                    SetStopRequestedForCommon(false);
                }
                else if (obj == busDescriptor.StopRequestedForHandicappedSelectable)
                {
                    SetStopRequestedForHandicapped(false);
                }
                else if (obj == busDescriptor.UploadRequestedForCommonSelectable)
                {
                    SetUploadRequestedForCommon(false);
                }
                else if (obj == busDescriptor.UploadRequestedForHandicappedSelectable)
                {
                    SetUploadRequestedForHandicapped(false);
                }
            }
        }

        /// <summary>
        /// A common request touches only the common stop button. A handicapped request is ignored
        /// unless the vehicle is adapted, because on other vehicles those buttons are hidden and
        /// unwired.
        /// </summary>
        private void ReceiveReleaseStopRequested(PassengerType passengerType)
        {
            if (passengerType.Equals (PassengerType.Common))
                SetStopRequestedForCommon(true);

             if (isAdaptedForHandicapped && passengerType.Equals (PassengerType.Handicapped))
                SetStopRequestedForHandicapped(true);
        }

        private void ReceiveReleaseUploadRequested(PassengerType passengerType)
        {
            if (isAdaptedForHandicapped && passengerType.Equals(PassengerType.Handicapped))
                SetUploadRequestedForHandicapped(true);

            if (passengerType.Equals(PassengerType.Common))
                SetUploadRequestedForCommon(true);
        }

        /// <summary>
        /// Serves both the network release-all event and a local click on the release button,
        /// calling every shown button's setter with true. Handicapped buttons are left alone on
        /// non-adapted vehicles.
        /// </summary>
        private void ReceiveReleasePassengersRequests()
        {
            SetStopRequestedForCommon(true);
            SetUploadRequestedForCommon(true);

            if (isAdaptedForHandicapped)
            {
                SetStopRequestedForHandicapped(true);
                SetUploadRequestedForHandicapped(true);
            }
        }
        
        /// <summary>
        /// Each setter keeps two things opposite: the visual activation gets the inverse of enable,
        /// while the button's HCOM_PI_Value component gets enable itself. Example: with enable
        /// true, false goes to ToggleVisualActivation and the value component is enabled; a click
        /// then calls the setter with false, which reverses both.
        /// </summary>
        private void SetUploadRequestedForCommon(bool enable)
        {
            ToggleVisualActivation(busDescriptor.UploadRequestedForCommonSelectable, !enable);
            busDescriptor.UploadRequestedForCommonSelectable.GetComponent<HCOM_PI_Value>().enabled = enable;
        }

        private void SetUploadRequestedForHandicapped(bool enable)
        {
            ToggleVisualActivation(busDescriptor.UploadRequestedForHandicappedSelectable, !enable);
            busDescriptor.UploadRequestedForHandicappedSelectable.GetComponent<HCOM_PI_Value>().enabled = enable;
        }

        private void SetStopRequestedForCommon(bool enable)
        {
            ToggleVisualActivation(busDescriptor.StopRequestedForCommonSelectable, !enable);
            busDescriptor.StopRequestedForCommonSelectable.GetComponent<HCOM_PI_Value>().enabled = enable;
        }

        private void SetStopRequestedForHandicapped(bool enable)
        {
            ToggleVisualActivation(busDescriptor.StopRequestedForHandicappedSelectable, !enable);
            busDescriptor.StopRequestedForHandicappedSelectable.GetComponent<HCOM_PI_Value>().enabled = enable;
        }


        /// <summary>
        /// Mirrors ShowComponent. Handicapped click handlers are removed only on adapted vehicles,
        /// since only there were they added, and the three service events are unsubscribed so the
        /// disabled panel stops reacting to network requests.
        /// </summary>
        private void OnDisable()
        {
            if (!Available)
                return;

            if (isAdaptedForHandicapped)
            {
                busDescriptor.StopRequestedForHandicappedSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
                busDescriptor.UploadRequestedForHandicappedSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            }

            busDescriptor.StopRequestedForCommonSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            busDescriptor.UploadRequestedForCommonSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;
            busDescriptor.ReleaseRequestsSelectable.GetComponent<HCOM_PI_Value>().OnClickPIButton -= OnClickPIButton;

            passengersService.OnNetRequestBusStop -= ReceiveReleaseStopRequested;
            passengersService.OnNetUploadRequested -= ReceiveReleaseUploadRequested;
            passengersService.OnNetReleaseAllPassengersRequests -= ReceiveReleasePassengersRequests;
        }
    }
}
