/*
 * Defines the XML request and response for logging a student out. The request names the simulator
 * plus the student's ID, fingerprint and CPF, and the response brings back a return code and
 * message. XmlSerializer maps each member to the element named in its attribute.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    // Message: LogoutRequest

    /*
     * LOGOUT_REQUEST
     *  SIM_INFO
     *  STUDENT_ID
     *  STUDENT_FINGERPRINT
     * 
     */
    [XmlRoot("LOGOUT_REQUEST")]
    public class LogoutRequest
    {
      /// <summary>
      /// Same SimulatorInfo shape as in the login request, written under SIM_INFO.
      /// </summary>
      [XmlElement("SIM_INFO")] public SimulatorInfo simInfo;
      [XmlElement("STUDENT_ID")] public string StudentID;
      [XmlElement("STUDENT_FINGERPRINT")] public string StudentFingerprint;
      [XmlElement("STUDENT_CPF")] public string StudentCPF;

      public override string ToString()
      {
        return string.Format("[LogoutRequest: simInfo={0}, StudentID={1}, StudentFingerprint={2}, StudentCPF={3}]", simInfo, StudentID, StudentFingerprint, StudentCPF);
      }
    }

    // Message: LogoutResponse
    [XmlRoot("LOGOUT_RESPONSE")]
    public class LogoutResponse
    {
        [XmlElement("RETURN_CODE")] public string ReturnCode { get; set; }
        [XmlElement("RETURN_MESSAGE")] public string ReturnMessage { get; set; }

        public override string ToString()
        {
            return string.Format("[LogoutResponse: ReturnCode={0}, ReturnMessage={1}]", ReturnCode, ReturnMessage);
        }
    }
}
