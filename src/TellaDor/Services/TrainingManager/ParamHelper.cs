using System.Collections.Generic;
using System.Reflection;

namespace TellaDor.Services.TrainingManager
{
    /// <summary>
    /// The exercise parameters an exercise template may hold.
    /// </summary>
    public static class ParamHelper
    {
        /// <summary>
        /// Every exercise parameter key of ExerciseParamKeys (its PARAM_ constants), in the order
        /// they are declared there. The scripts hold no default value for them, so each one maps
        /// to an empty string.
        /// </summary>
        public static Dictionary<string, string> DefaultParams()
        {
            Dictionary<string, string> defaults = new Dictionary<string, string>();
            foreach (FieldInfo field in typeof(ExerciseParamKeys).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (field.IsLiteral && field.Name.StartsWith("PARAM_"))
                {
                    defaults[(string)field.GetRawConstantValue()] = string.Empty;
                }
            }
            return defaults;
        }
    }
}
