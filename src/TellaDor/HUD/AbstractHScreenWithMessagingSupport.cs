/*
 * Screen base that collects its message-capable child components each time it is shown and
 * forwards every ShowMessage and HideMessage call to all of them in order. The list is empty until
 * the first ShowScreen, so message calls before that do nothing.
 */
using System.Collections.Generic;
using TellaDor.Services;
using TellaDor.Simulator.Flow;


namespace TellaDor.HUD
{
    public abstract class AbstractHScreenWithMessagingSupport : AbstractHScreen, ICanShowMessages
    {

        /// <summary>
        /// Rebuilt on each ShowScreen; holds only the components found then.
        /// </summary>
        protected List<AbstractHComponentWithMessagingSupport> componentsThatCanShowMessages = new List<AbstractHComponentWithMessagingSupport>();

        /// <summary>
        /// Returns an empty name; MustShowMonitorBackground is still left to subclasses.
        /// </summary>
        public override string GetMaterialBackgroundName()
        {
            return string.Empty;
        }

        public override void ShowScreen(object screenData)
        {
            base.ShowScreen(screenData);

            componentsThatCanShowMessages.Clear();

            // Read after base.ShowScreen so components created there are included;
            // GetComponentsInChildren leaves out inactive children.
            AbstractHComponentWithMessagingSupport[] childComponents =
                transform.GetComponentsInChildren<AbstractHComponentWithMessagingSupport>();

            for (int i = 0; i < childComponents.Length; i++)
            {
                if (childComponents[i] != null)
                {
                    // The list is cleared above, so each child is added once each time ShowScreen
                    // runs.
                    componentsThatCanShowMessages.Add(childComponents[i]);
                }
            }
        }


        public void ShowMessage()
        {
            for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].ShowMessage();
            }
        }

        public void ShowMessage(string message)
        {
            for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].ShowMessage(message);
            }
        }

        public void ShowMessage(IHUDMessage message)
        {
            for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].ShowMessage(message);
            }
        }

        public void HideMessage()
        {
            for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].HideMessage();
            }
        }

        public void HideMessage(IHUDMessage message)
        {
            for (int i = 0; i < componentsThatCanShowMessages.Count; i++)
            {
                componentsThatCanShowMessages[i].HideMessage(message);
            }
        }

    }
}
