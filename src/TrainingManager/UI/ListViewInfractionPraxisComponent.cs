using TellaDor.Configuration;
using UIWidgets;
using UnityEngine;
using UnityEngine.UI;

namespace TrainingManager.UI
{
    /// <summary>
    /// List row for an infraction showing ID, title and description.
    /// </summary>
    public class ListViewInfractionPraxisComponent : ListViewItem, IViewData<ResultsParamValue>
    {
        [SerializeField]
        public Text InfractionId;

        /// <summary>
        /// Title
        /// </summary>
        [SerializeField]
        public Text InfractionTitle;

        /// <summary>
        /// The description.
        /// </summary>
        [SerializeField]
        public Text InfractionDescription;

        /// <summary>
        /// Implementation of IGraphicsForeground.
        /// In custom widgets must be implemented if component is MonoBehaviour and ListView.Manager not NativeManager.
        /// If in custom widgets component base class is ListViewItem, property will return this.transform.parent.
        /// If Manager is NativeManager, all work with colors will happen via native API; overriding this property is not necessary.
        /// </summary>
        public override Graphic[] GraphicsForeground
        {
            get
            {
                // Only the ID text takes the selection colours; title and description keep theirs.
                return new Graphic[]
                {
                    InfractionId,
                };
            }
        }

        /// <summary>
        /// Sets data.
        /// </summary>
        /// <param name="item">Item.</param>
        public void SetData(ResultsParamValue item)
        {
            // Null clears all three texts instead of leaving old values on a reused row.
            if (item == null)
            {
                ClearItem();
                return;
            }

            InfractionId.text = item.ID;
            InfractionTitle.text = item.Title;
            InfractionDescription.text = item.Description;
        }

        private void ClearItem()
        {
            InfractionId.text = string.Empty;
            InfractionTitle.text = string.Empty;
            InfractionDescription.text = string.Empty;
        }
    }
}
