/*
 * Shows infraction notices as a stack of fading entries. The infraction service calls
 * OnInfraction, which, when infraction display is enabled, localizes the text, picks an icon
 * colour from the category and passes the message to ShowMessage. ShowMessage instantiates a
 * prefab at the top of the vertical layout and starts a coroutine that holds it for three seconds,
 * then fades and destroys it. The subscription made in InitializeComponent is removed in
 * OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using TellaDor.Services.Infraction;

namespace TellaDor.HUD
{
    public class HCOM_IG_MessagePanel : AbstractHComponentWithMessagingSupport
    {
        private HDES_IG_MessagePanel messagePanelDescriptor;
        private List<GameObject> infractionList = new List<GameObject>();
        /// <summary>
        /// Carries the colour from OnInfraction to ShowMessage. A category other than Security or
        /// Efficiency reuses whatever colour the previous infraction left here.
        /// </summary>
        private Color iconColor = Color.white;

        [Inject]
        protected IInfractionService infractionService;

        public override void ShowComponent(object screenData)
        {
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            this.messagePanelDescriptor = (HDES_IG_MessagePanel)descriptor;
            this.SetInitialValues();
            this.infractionService.SubscribeAnyInfraction(OnInfraction);
        }

        public override void ShowMessage(IHUDMessage message)
        {
            if (message is InfractionMessageData)
            {
                GameObject infraction;
                // With four entries already listed, the oldest is dropped and hidden before the
                // new one is added, so the list stays at four. The hidden entry's coroutine still
                // runs and destroys it when its fade ends.
                if (infractionList.Count > 3)
                {
                    GameObject infraction2 = infractionList[0];
                    infractionList.RemoveAt(0);
                    if (infraction2 != null) infraction2.SetActive(false);
                }
                infraction = HUDTools.AddChild(messagePanelDescriptor.verticalLayout.gameObject, messagePanelDescriptor.messagePanelPrefab);
                HDES_IG_MessagePanelPrefab prefab = infraction.GetComponent<HDES_IG_MessagePanelPrefab>();
                prefab.message.text = message.message;
                prefab.icon.color = iconColor;
                infraction.GetComponent<CanvasGroup>().alpha = 1;
                infractionList.Add(infraction);
                // Moves the newest entry to the top of the vertical layout.
                infraction.transform.SetAsFirstSibling();
                // Started by name, so the string must match the ShowInfractionPanel method name
                // exactly.
                StartCoroutine("ShowInfractionPanel", infraction);
            }
        }

        private IEnumerator ShowInfractionPanel(GameObject infraction)
        {
            bool initialTime = true;

            // Alpha falls by 1 per second after the three-second hold, so an entry fades out in
            // about one second. The null checks cover entries destroyed elsewhere in the meantime.
            while (infraction != null && infraction.GetComponent<CanvasGroup>().alpha > 0)
            {
                if (initialTime)
                {
                    yield return new WaitForSeconds(3);
                    initialTime = false;
                }
                if (infraction != null) infraction.GetComponent<CanvasGroup>().alpha -= 1f * Time.deltaTime;
                yield return null;
            }
            if (infraction != null)
            {
                infractionList.Remove(infraction);
                Object.DestroyImmediate(infraction);
            }
        }

        private void OnDestroy()
        {
            this.infractionService.UnSubscribeAnyInfraction(OnInfraction);
        }

        /// <summary>
        /// Empties both the tracking list and any children left under the layout, so no earlier
        /// entries remain.
        /// </summary>
        private void SetInitialValues()
        {
            this.infractionList.Clear();
            HUDTools.DestroyChildren(messagePanelDescriptor.verticalLayout.gameObject.transform);
        }

        private void OnInfraction(InfractionEventData obj)
        {
            if (this.infractionService.GetDisplayInfractions())
            {
                var infractionMessageData = new InfractionMessageData(Localization.Get(obj.LocutionKey));
                if (obj.Category.Equals(Category.Security))
                {
                    this.iconColor = HUDDefaultConstants.SecurityColor;
                }
                else if (obj.Category.Equals(Category.Efficiency))
                {
                    this.iconColor = HUDDefaultConstants.EfficiencyColor;
                }
                ShowMessage(infractionMessageData);
            }
        }
    }
}
