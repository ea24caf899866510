/*
 * Defines the XML request and response for starting a session. The request carries simulator info,
 * student and instructor IDs, fingerprints, CPF, email and CIP values, plus the authentication,
 * software and product types. It also holds the exercise and session IDs and an exercise config.
 * The response returns a return code, message, session ID and vehicle info. XmlSerializer writes
 * public fields and read/write properties alike, so both member styles here reach the XML.
 */
using System.Xml.Serialization;

namespace TellaDor.Services
{
    // Message: SessionBeginRequest

    /*
     * SESSION_BEGIN_REQUEST
     *  SIM_INFO
     *  STUDENT_ID
     *  INSTRUCTOR_ID
     *  STUDENT_FINGERPRINT
     *  INSTRUCTOR_FINGERPRINT
     *  STUDENT_CPF
     *  INSTRUCTOR_CPF
     *  EXERCISE_ID
     *  SESSION_ID
     *  EXERCISE_CONFIG
     */

    [XmlRootAttribute("SESSION_BEGIN_REQUEST")]
    public class SessionBeginRequestMessage
    {
        /// <summary>
        /// These are plain public fields, which XmlSerializer writes just as it writes the
        /// properties below.
        /// </summary>
        [XmlElement("STUDENT_EMAIL")] public string StudentEmail;
        [XmlElement("INSTRUCTOR_EMAIL")] public string InstructorEmail;
        [XmlElement("STUDENT_CIP")] public string StudentCIP;
        [XmlElement("INSTRUCTOR_CIP")] public string InstructorCIP;
        [XmlElement("AUTHENTICATION_TYPE")] public string AuthenticationType;
        [XmlElement("SW_TYPE")] public string SWType;
        [XmlElement("PRODUCT_TYPE")] public string ProductType;


        [XmlElement("SIM_INFO")]        public SimulatorInfo SimulatorInfo {get;set;}
        [XmlElement("STUDENT_ID")]      public string StudentID {get;set;}
        [XmlElement("INSTRUCTOR_ID")]   public string InstructorID {get;set;}        
        [XmlElement("STUDENT_FINGERPRINT")]     public string StudentFingerprint {get;set;}        
        [XmlElement("INSTRUCTOR_FINGERPRINT")]  public string InstructorFingerprint {get;set;}       
        [XmlElement("STUDENT_CPF")] public string StudentCPF {get;set;}        
        [XmlElement("INSTRUCTOR_CPF")] public string InstructorCPF {get;set;}        
        [XmlElement("EXERCISE_ID")] public string ExerciseID {get;set;}        
        [XmlElement("SESSION_ID")] public string SessionID {get;set;}       
        /// <summary>
        /// When left null, this element is omitted from the output.
        /// </summary>
        [XmlElement("EXERCISE_CONFIG")] public ExerciseConfig ExerciseConfig {get;set;}

        /// <summary>
        /// XmlSerializer calls a public bool method named ShouldSerialize plus a member name to
        /// decide whether to write that member; both methods here answer according to whether
        /// ExerciseConfig is set.
        /// </summary>
        public bool ShouldSerializeLectureExercise()
        {
            return ObjectUtil.IsNotNull(ExerciseConfig);
        }

        public bool ShouldSerializeFreeExercise()
        {
            return ObjectUtil.IsNotNull(ExerciseConfig);
        }

        public override string ToString()
        {
            return string.Format("SimulatorInfo: {0}, StudentID: {1}, InstructorID: {2}, StudentFingerprint: {3}, InstructorFingerprint: {4}, StudentCPF: {5}, InstructorCPF: {6}, StudentEmail={7}, InstructorEmail={8}, StudentCIP={9}, InstructorCIP={10}, AuthenticationType={11}, SWType={12}, ProductType: {13}, ExerciseID: {14}, SessionID: {15}, ExerciseConfig: {16}", SimulatorInfo, StudentID, InstructorID, StudentFingerprint, InstructorFingerprint, StudentCPF, InstructorCPF, StudentEmail, InstructorEmail, StudentCIP, InstructorCIP, AuthenticationType, SWType, ProductType, ExerciseID, SessionID, ExerciseConfig);
        }
    }    
 
    // Message: SessionBeginResponse
    [XmlRoot("SESSION_BEGIN_RESPONSE")]
    public class  SessionBeginResponseMessage
    {
        [XmlElement("RETURN_CODE")] public string ReturnCode {get;set;}
        [XmlElement("RETURN_MESSAGE")] public string ReturnMessage {get;set;}
        [XmlElement("SESSION_ID")] public string SessionID {get;set;}
        /// <summary>
        /// A nested VehicleInfo object under VEHICLE_INFO; it stays null when the response has no
        /// such element.
        /// </summary>
        [XmlElement("VEHICLE_INFO")] public VehicleInfo VehicleInfo {get;set;}
        
        public override string ToString ()
        {
            return string.Format ("[SessionBeginResponse: Return Code={0}, ReturnMessage={1}, SessionID={2}, VehicleInfo={3}]", ReturnCode, ReturnMessage, SessionID, VehicleInfo);
        }
    }
}
