/*
 * Sends an exercise configuration and its string parameters. The wire layout is the template id,
 * the configuration id, title and description, then the parameter count written as a string, then
 * key/value string pairs. The receiver rebuilds a new ExerciseConfiguration around a template that
 * holds only the id. Any other template data is not transmitted.
 */
using System.Collections.Generic;
using UnityEngine.Networking;

namespace TellaDor.Services.Network.Messages
{
    public class ExerciseParametersNetMessage : BaseNetMessage
    {
        public IExerciseConfiguration ExerciseConfiguration { get; set; }
        public Dictionary<string, string> ExerciseParameters { get; set; }

        public ExerciseParametersNetMessage()
        {
            // Gives the parameterless instance an empty dictionary so Deserialize can add entries
            // to it.
            if (ExerciseParameters == null)
                ExerciseParameters = new Dictionary<string, string>();
        }

        public ExerciseParametersNetMessage(IExerciseConfiguration exerciseConfiguration,
                                            Dictionary<string, string> exerciseParameters)
        {
            ExerciseConfiguration = exerciseConfiguration;
            // The caller's dictionary is kept as is, so later changes to it show up in what
            // Serialize sends.
            ExerciseParameters = exerciseParameters;
        }

        public override void Deserialize(NetworkReader reader)
        {
            // Only the template id travels over the network. The receiver gets a fresh
            // ExerciseTemplate carrying just that id.
            IExerciseTemplate exerciseTemplate = new ExerciseTemplate()
            {
                Id = reader.ReadString()
            };
            ExerciseConfiguration = new ExerciseConfiguration(exerciseTemplate);
            ExerciseConfiguration.Id = reader.ReadString();
            ExerciseConfiguration.Title = reader.ReadString();
            ExerciseConfiguration.Description = reader.ReadString();

            // The count arrives as text, so a string that does not parse as an int makes int.Parse
            // throw.
            int exerciseParametersCount = int.Parse(reader.ReadString());
            string paramKey;
            string paramValue;
            for (int i = 0; i < exerciseParametersCount; i++)
            {
                paramKey = reader.ReadString();
                paramValue = reader.ReadString();
                // Written through the indexer, so a repeated key overwrites the earlier value
                // instead of throwing.
                ExerciseParameters[paramKey] = paramValue;
            }
        }

        public override void Serialize(NetworkWriter writer)
        {
            IExerciseTemplate exerciseTemplate = ExerciseConfiguration.ExerciseTemplate;
            writer.Write(exerciseTemplate.Id);
            writer.Write(ExerciseConfiguration.Id);
            writer.Write(ExerciseConfiguration.Title);
            writer.Write(ExerciseConfiguration.Description);

            // Sent as a string to match the int.Parse on the receiving side.
            writer.Write(ExerciseParameters.Keys.Count.ToString());
            foreach (string paramKey in ExerciseParameters.Keys)
            {
                string paramValue = ExerciseParameters[paramKey];
                writer.Write(paramKey);
                writer.Write(paramValue);
            }
        }
    }
}
