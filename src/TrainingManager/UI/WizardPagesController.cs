using System.Collections.Generic;
using UnityEngine;

namespace TrainingManager.UI
{
    /// <summary>
    /// Steps through the pages of a wizard in order: Activate shows the wizard on its current page,
    /// and Advance moves on to the next page once the current one validates.
    /// </summary>
    public class WizardPagesController : MonoBehaviour
    {
        [SerializeField]
        private List<WizardPage> pages = new List<WizardPage>();

        private int currentIndex;

        public int CurrentIndex
        {
            get { return currentIndex; }
        }

        public WizardPage CurrentPage
        {
            get { return currentIndex >= 0 && currentIndex < pages.Count ? pages[currentIndex] : null; }
        }

        /// <summary>
        /// Shows the wizard with only the current page enabled.
        /// </summary>
        public void Activate()
        {
            gameObject.SetActive(true);
            for (int i = 0; i < pages.Count; i++)
            {
                pages[i].Enabled = i == currentIndex;
            }
        }

        /// <summary>
        /// Moves to the next page when the current one validates; on the last page, or when the
        /// page refuses, nothing changes and false is returned with the page's message logged.
        /// </summary>
        public bool Advance()
        {
            WizardPage page = CurrentPage;
            if (page != null)
            {
                string errorMessage;
                if (!page.Validate(out errorMessage))
                {
                    Debug.LogWarning(errorMessage);
                    return false;
                }
            }
            if (currentIndex + 1 >= pages.Count)
            {
                return false;
            }
            if (page != null)
            {
                page.Enabled = false;
            }
            currentIndex++;
            pages[currentIndex].Enabled = true;
            return true;
        }
    }

    /// <summary>
    /// Controller of a group of toggles, passed to the listeners of a ToggleGroupEvent.
    /// </summary>
    public class ToggleGroupController : MonoBehaviour
    {
    }

    /// <summary>
    /// Advanced vehicle configuration chosen in the editor, passed to the listeners of an
    /// AdvancedConfigEvent.
    /// </summary>
    public class AdvancedVehicleConfig
    {
    }
}
