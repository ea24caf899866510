/*
 * One page of a wizard, with an inspector-set title. Its Enabled state shows or hides the page and
 * tells inspector-wired listeners the new state. Subclasses override Validate to block moving on.
 */
using System;
using UIWidgets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Events;

namespace TrainingManager.UI
{

    [Serializable]
    public class WizardPageActivation : UnityEvent<bool>
    {
    }

	public class WizardPage : MonoBehaviour
	{
		#region serializable Fields
		[SerializeField]
		private string title;

		[SerializeField]
		public WizardPageActivation OnWizardPageActivation;
		#endregion

		#region Properties
		public string Title 
		{
			get { return title; }
		}

		/// <summary>
		/// Reads activeSelf, the page's own flag, so a page can report Enabled while an inactive
		/// parent keeps it hidden.
		/// </summary>
		public bool Enabled 
		{
			get 
			{
				return gameObject.activeSelf;
			} 
			set
			{
				gameObject.SetActive(value);
				// The event fires on every set, even when the value is unchanged.
				if(OnWizardPageActivation!= null) OnWizardPageActivation.Invoke(value);
			}
		} 
		#endregion

        /// <summary>
        /// By default every page passes, with an empty message; subclasses override this to return
        /// false with a reason.
        /// </summary>
        virtual public bool Validate(out string errorMessage)
        {
            errorMessage = string.Empty;
            return true;
        }
	}
}
