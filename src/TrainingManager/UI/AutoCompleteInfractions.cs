using TellaDor.Configuration;
using UIWidgets;
using UnityEngine;

namespace TrainingManager.UI
{
    /// <summary>
    /// Autocomplete over infractions that matches the typed text against ShowValueAs.
    /// </summary>
    public class AutoCompleteInfractions : AutocompleteCustom<ResultsParamValue, ListViewInfractionPraxisComponent, ListViewInfractionsPraxis>
    {
        public override bool Contains(ResultsParamValue value)
        {
            // The case-insensitive path lowercases both sides using the current culture.
            return CaseSensitive ? value.ShowValueAs.Contains(InputField.text) : value.ShowValueAs.ToLower().Contains(InputField.text.ToLower());
        }

        /// <summary>
        /// Does value start with filter.
        /// </summary>
        /// <param name="value">Value.</param>
        /// <returns>true if filter match with start of value; otherwise false.</returns>
        public override bool Startswith(ResultsParamValue value)
        {
            return CaseSensitive ? value.ShowValueAs.StartsWith(InputField.text) : value.ShowValueAs.ToLower().StartsWith(InputField.text.ToLower());
        }

        /// <summary>
        /// Gets the string representation of the specified value.
        /// </summary>
        /// <returns>The string value.</returns>
        /// <param name="value">Value.</param>
        protected override string GetStringValue(ResultsParamValue value)
        {
            return value.ShowValueAs;
        }
    }
}
