/*
 * Holds the XML request and response bodies for fetching one exercise's details, which
 * XmlSerializer reads and writes under the element names in the attributes. The request carries
 * only an exercise ID. The response returns a return code and message, the exercise type, a file
 * path, scheduled-exercise text, nested points and config objects, and a wrapped array of
 * infractions.
 */
using System.Linq;
using System.Xml.Serialization;

namespace TellaDor.Services
{
    // Message: ExerciseInfoRequest

    /*
     * EXERCISE_INFO_REQUEST
     *  EXERCISE_ID
     * 
     */
    [XmlRoot("EXERCISE_INFO_REQUEST")]
    public class ExerciseInfoRequest
    {
        [XmlElement("EXERCISE_ID")] public string ExerciseID { get; set; }

        public override string ToString()
        {
            return string.Format("ExerciseInfoRequest =[ExerciseID: {0}]", ExerciseID);
        }
    }

    // Message: ExerciseInfoResponse
    [XmlRoot("EXERCISE_INFO_RESPONSE")]
    public class ExerciseInfoResponse
    {
        [XmlElement("RETURN_CODE")] public string ReturnCode { get; set; }
        [XmlElement("RETURN_MESSAGE")] public string ReturnMessage { get; set; }
        [XmlElement("EXERCISE_TYPE")] public string ExerciseType { get; set; }
        [XmlElement("TM_FILEPATH")] public string TMFilePath { get; set; }
        [XmlElement("SCHEDULED_EXERCISE")] public string ScheduledExercise { get; set; }
        [XmlElement("EXERCISE_POINTS")] public ExercisePoints ExercisePoints { get; set; }
        [XmlElement("EXERCISE_CONFIG")] public ExerciseConfig ExerciseConfig { get; set; }

        /// <summary>
        /// Serialized as one EXERCISE_INFRACTIONS wrapper holding one INFRACTION element per array
        /// entry.
        /// </summary>
        [XmlArray("EXERCISE_INFRACTIONS")] [XmlArrayItem("INFRACTION")] public Infraction.InfractionData[] Infractions { get; set; }

        public override string ToString()
        {
            return string.Format(
                              "[ExerciseInfoResponse: ReturnCode={0}, ReturnMessage={1}, ExerciseType={2}, TMFilePath={3}, ScheduledExercise={4}, ExercisePoints={5}, ExerciseConfig={6}, Infractions={7}]",
                              ReturnCode, ReturnMessage, ExerciseType, TMFilePath, ScheduledExercise, ExercisePoints, ExerciseConfig,
                              Infractions != null ? string.Join(",", Infractions.ToList().Select(x => x.ToString()).ToArray()) : string.Empty);
        }
    }
}
