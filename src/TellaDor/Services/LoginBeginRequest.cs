/*
 * Defines the XML bodies exchanged at login. The request carries simulator identity plus student
 * and instructor credentials of several kinds. The response carries the session ID, profiles and
 * exercise lists. XmlSerializer maps each public field to the element named in its attribute, so
 * renaming a field leaves the XML unchanged, but changing an element name changes the wire format.
 * SimulatorInfo is nested under SIM_INFO here and is also used by the logout and session messages.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace TellaDor.Services
{
    [XmlRoot("LOGIN_REQUEST")]
    public class  LoginRequest
    {
        /// <summary>
        /// Written as a SIM_INFO element whose children come from SimulatorInfo's own attributes;
        /// when left null, the element is omitted.
        /// </summary>
        [XmlElement("SIM_INFO")] public SimulatorInfo simInfo;
        [XmlElement("STUDENT_FINGERPRINT")] public string StudentFingerprint;
        [XmlElement("INSTRUCTOR_FINGERPRINT")] public string InstructorFingerprint;
        [XmlElement("STUDENT_BIO")] public string StudentBIO;
        [XmlElement("INSTRUCTOR_BIO")] public string InstructorBIO;
        [XmlElement("STUDENT_WSQ")] public string StudentWSQ;
        [XmlElement("INSTRUCTOR_WSQ")] public string InstructorWSQ;
        [XmlElement("STUDENT_CPF")] public string StudentCPF;
        [XmlElement("INSTRUCTOR_CPF")] public string InstructorCPF;
        [XmlElement("STUDENT_EMAIL")] public string StudentEmail;
        [XmlElement("INSTRUCTOR_EMAIL")] public string InstructorEmail;
        [XmlElement("STUDENT_CIP")] public string StudentCIP;
        [XmlElement("INSTRUCTOR_CIP")] public string InstructorCIP;
        [XmlElement("AUTHENTICATION_TYPE")] public string AuthenticationType;
        [XmlElement("SW_TYPE")] public string SWType;
        [XmlElement("PRODUCT_TYPE")] public string ProductType;
        [XmlElement("CONFIRMED_REGISTRATION")] public string ConfirmedRegistration;

        public override string ToString()
        {
          // Prints every field, including the fingerprint, bio and document fields, so the log
          // output carries these values.
          return string.Format("[LoginMessage: simInfo={0}, StudentFingerprint={1}, InstructorFingerprint={2}, StudentBIO={3}, InstructorBIO={4}, StudentWSQ={5}, InstructorWSQ={6}, StudentCPF={7}, InstructorCPF={8}, StudentEmail={9}, InstructorEmail={10}, StudentCIP={11}, InstructorCIP={12}, AuthenticationType={13}, SWType={14}, ProductType={15}, ConfirmedRegistration={16}]", simInfo, StudentFingerprint, InstructorFingerprint, StudentBIO, InstructorBIO, StudentWSQ, InstructorWSQ, StudentCPF, InstructorCPF, StudentEmail, InstructorEmail, StudentCIP, InstructorCIP, AuthenticationType, SWType, ProductType, ConfirmedRegistration);
    }
    }
  
    /// <summary>
    /// Derives from ScriptableObject, yet XmlSerializer handles it as an ordinary nested element.
    /// </summary>
    public class SimulatorInfo : ScriptableObject
    {
        [XmlElement("SERIAL_NUMBER")] public string SerialNumber;
        [XmlElement("HWID")] public string HWID;
        [XmlElement("SIM_IP")] public string IP;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create this type when reading
        /// XML.
        /// </summary>
        public SimulatorInfo() {}

        /// <summary>
        /// Fills all three identity fields in one step when a request is built.
        /// </summary>
        public SimulatorInfo(string serialNumber, string hWID, string iP)
        {
            this.SerialNumber = serialNumber;
            this.HWID = hWID;
            this.IP = iP;
        }

        public override string ToString()
        {
            return string.Format("[SimulatorInfo: SerialNumber={0}, HWID={1}, IP={2}]", SerialNumber, HWID, IP);
        }
    }

    [XmlRootAttribute("LOGIN_RESPONSE")]
    public class LoginResponse
    {
        /// <summary>
        /// The return code is kept as text and is not parsed here.
        /// </summary>
        [XmlElement("RETURN_CODE")] public string ReturnCode;
        [XmlElement("RETURN_MESSAGE")] public string ReturnMessage;
        [XmlElement("SESSION_ID")] public string SessionID;
        [XmlElement("CENTER_PROFILE")] public CenterProfile CenterProfile;
        /// <summary>
        /// The student and instructor profiles share the BaseStudent type and differ only in
        /// element name.
        /// </summary>
        [XmlElement("STUDENT_PROFILE")] public BaseStudent StudentProfile;
        [XmlElement("INSTRUCTOR_PROFILE")] public BaseStudent InstructorProfile;
        [XmlElement("FREE_EXERCISE")] public FreeExercise freeExercise;
        [XmlElement("EXERCISES")] public Exercises exercises;
        [XmlElement("SCHEDULED_EXERCISE")] public ScheduledExercise scheduledExercise;
        [XmlElement("PPU_TOKENS")] public string PpuTokens;

        public override string ToString()
        {
            return string.Format("[LoginResponse: ReturnCode={0}, ReturnMessage={1}, SessionID={2}, CenterProfile={3}, StudentProfile={4}, InstructorProfile={5}, freeExercise={6}, exercises={7}, scheduledExercise={8}, PpuTokens={9}]", ReturnCode, ReturnMessage, SessionID, CenterProfile, StudentProfile, InstructorProfile, freeExercise, exercises, scheduledExercise, PpuTokens);
        }
    }
}
