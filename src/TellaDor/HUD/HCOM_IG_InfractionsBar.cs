using TellaDor.Services;
using TellaDor.Services.Infraction;
using TellaDor.Services.TrainingManager;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_InfractionsBar : AbstractHComponent
    {
        /// <summary>
        /// Not read anywhere in this class; the bar counts come from the descriptor arrays.
        /// </summary>
        public int maxValue = 4;

        private HDES_IG_InfractionsBar infractionBarDescriptor;   // Descriptor for this object

        [Inject]
        protected IDataBusService databus;
        [Inject]
        private IInfractionService infractionService;
        [Inject]
        private ITrainingManagerGlobalService tmGlobalService;

        public override void ShowComponent(object screenData)
        {

        }

        // Sirve para inicializar las variables del componente.
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            infractionBarDescriptor = (HDES_IG_InfractionsBar)descriptor;

            if (!tmGlobalService.GetOptions().ShowInfractionCounter)
            {
                infractionBarDescriptor.InfractionPanel.SetActive(false);
                return;
            }

            SubscribeToBus();
            SetInitialValues();
        }


        /// <summary>
        /// Where the Security Bar and the Security Number will be refreshed
        /// </summary>
        /// <param name="number">Actual number of errors</param>
        private void SetSecurityErrors(int number)
        {
            for (var i = 0; i < infractionBarDescriptor.infractionBars.Length; i++)
            {
                // Bar i shows when i < number: 2 errors fade in bars 0 and 1 over 0.4 seconds;
                // counts above the bar count show all bars, and the text shows the full number.
                infractionBarDescriptor.infractionBars[i].CrossFadeAlpha((i < number ? 1f : 0f), 0.4f, false);
            }
            infractionBarDescriptor.counterInfraction.text = "x" + number.ToString();
        }


        /// <summary>
        /// Where the Efficiency Bar and the Efficiency Number will be refreshed
        /// </summary>
        /// <param name="number">Actual number of errors</param>
        private void SetEfficiencyErrors(int number)
        {
            for (var i = 0; i < infractionBarDescriptor.errorBars.Length; i++)
            {
                infractionBarDescriptor.errorBars[i].CrossFadeAlpha((i < number ? 1f : 0f), 0.4f, false);
            }
            infractionBarDescriptor.counterError.text = "x" + number.ToString();
        }

        /// <summary>
        /// Subscribe to the databus to read the value of the infractions increment
        /// </summary>
        private void SubscribeToBus()
        {
            databus.SubscribeOnWriteValue(DataBusKey.Infraction, SetErrors);
        }

        private void UnsubscribeToBus()
        {
            databus.UnsubscribeOnWriteValue(DataBusKey.Infraction, SetErrors);
        }


        /// <summary>
        /// Where we establish the init values for the infractions counter/bar
        /// </summary>
        private void SetInitialValues()
        {
            SetSecurityErrors(infractionService.Count(Category.Security));
            SetEfficiencyErrors(infractionService.Count(Category.Efficiency));
        }

        private void SetErrors(DataBusObject data)
        {
            if (data.Id.Equals(DataBusKey.Infraction))
            {

                // Counts are read again from the service rather than incremented, so the display
                // stays equal to the service total; other categories are ignored.
                if (((InfractionEventData)data.Value).Category.Equals(Category.Security))
                {
                    SetSecurityErrors(infractionService.Count(Category.Security));
                }
                else if (((InfractionEventData)data.Value).Category.Equals(Category.Efficiency))
                {
                    SetEfficiencyErrors(infractionService.Count(Category.Efficiency));
                }
            }
        }

        private T GetValue<T>(DataBusKey id, T defaultValue)
        {
            DataBusObject val;
            if (!databus.TryRead(id, out val)) return defaultValue;
            return (T)val.Value;
        }

        private void OnDestroy()
        {
            UnsubscribeToBus();
        }
    }
}
