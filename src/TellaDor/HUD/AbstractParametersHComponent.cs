using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    /// <summary>
    /// Base for the menus that list parameters as buttons in a grid (configuration, free practice,
    /// teaching plans, results). The buttons store the values the user picks here, and
    /// SaveParameters writes them into the exercise configuration being edited.
    /// </summary>
    public abstract class AbstractParametersHComponent : AbstractHComponent, ICanStoreParameters
    {
        [Inject] protected IConfiguration _configuration;
        [InjectOptional] protected IContextService _context;

        /// <summary>
        /// Layout that holds the parameter buttons.
        /// </summary>
        protected VerticalLayoutGroup MenuGrid;

        protected ConfigurationParamDB _configDB;
        protected ResultDB _resultDB;

        /// <summary>
        /// Exercise whose parameters the menu edits; null on the menus that edit none.
        /// </summary>
        protected IExerciseConfiguration exerciseConfiguration;

        /// <summary>
        /// Values picked so far, by parameter id.
        /// </summary>
        protected Dictionary<string, string> storedParameters = new Dictionary<string, string>();

        public virtual void StoreParameter(string paramID, string paramValue)
        {
            storedParameters[paramID] = paramValue;
        }

        /// <summary>
        /// Null when nothing was stored for the id.
        /// </summary>
        public virtual string GetParameter(string paramID)
        {
            string value;

            return storedParameters.TryGetValue(paramID, out value) ? value : null;
        }

        /// <summary>
        /// Writes the stored values into the exercise configuration: a parameter it already has
        /// takes the new value, and one it lacks is added; the context's exercise parameters take
        /// them too.
        /// </summary>
        public virtual void SaveParameters()
        {
            if (exerciseConfiguration == null)
                return;

            List<Param> parameters = new List<Param>();

            if (exerciseConfiguration.Parameters != null)
                parameters.AddRange(exerciseConfiguration.Parameters);

            foreach (KeyValuePair<string, string> stored in storedParameters)
            {
                if (_context != null)
                    _context.OriginalExerciseParameteres[stored.Key] = stored.Value;

                Param existing = parameters.Find(p => p != null && p.key == stored.Key);

                if (existing != null)
                    existing.value = stored.Value;
                else
                    parameters.Add(new Param(stored.Key, stored.Value));
            }

            exerciseConfiguration.Parameters = parameters.ToArray();
        }
    }
}
