/*
 * Defines the XML request and response for closing a session. The request repeats the identity
 * fields of the begin request and adds a status, begin and end times as text, the exercise results
 * and a list of photo descriptions. The response returns only a return code and message.
 * XmlSerializer writes public fields and read/write properties alike, using the element names in
 * the attributes.
 */
using System.Xml.Serialization;
using System.Collections.Generic;


namespace TellaDor.Services
{   
    [XmlRoot("SESSION_END_REQUEST")]
    public class SessionEndRequestMessage
    {
        [XmlElement("STUDENT_EMAIL")] public string StudentEmail;
        [XmlElement("INSTRUCTOR_EMAIL")] public string InstructorEmail;
        [XmlElement("STUDENT_CIP")] public string StudentCIP;
        [XmlElement("INSTRUCTOR_CIP")] public string InstructorCIP;
        [XmlElement("AUTHENTICATION_TYPE")] public string AuthenticationType;
        [XmlElement("SW_TYPE")] public string SWType;
        [XmlElement("PRODUCT_TYPE")] public string ProductType;
        /// <summary>
        /// Written as one PHOTO wrapper element with a PHOTOS element per list entry, each holding
        /// that Photo's description.
        /// </summary>
        [XmlArray("PHOTO")]
        [XmlArrayItem("PHOTOS")]
        public List<Photo> Photos;



    [XmlElement("SIM_INFO")]        public SimulatorInfo SimulatorInfo {get;set;}
        [XmlElement("STUDENT_ID")]      public string StudentID {get;set;}
        [XmlElement("INSTRUCTOR_ID")]   public string InstructorID {get;set;}        
        [XmlElement("STUDENT_FINGERPRINT")]     public string StudentFingerprint {get;set;}        
        [XmlElement("INSTRUCTOR_FINGERPRINT")]  public string InstructorFingerprint {get;set;}       
        [XmlElement("STUDENT_CPF")] public string StudentCPF {get;set;}        
        [XmlElement("INSTRUCTOR_CPF")] public string InstructorCPF {get;set;}       
        [XmlElement("SESSION_ID")] public string SessionID {get;set;}       
        [XmlElement("STATUS")] public string Status {get;set;}
        /// <summary>
        /// Times travel as plain strings; no format is applied or checked here.
        /// </summary>
        [XmlElement("BEGIN_TIME")] public string BeginTime {get;set;}
        [XmlElement("END_TIME")] public string EndTime {get;set;}
        [XmlElement("EXERCISE_RESULT")] public ExerciseResults ExerciseResults {get;set;}

        /// <summary>
        /// Follows XmlSerializer's ShouldSerialize naming pattern and answers according to whether
        /// ExerciseResults is set.
        /// </summary>
        public bool ShouldSerializeFreeExerciseResults() {
            return ObjectUtil.IsNotNull(ExerciseResults);
        } 

        public override string ToString()
        {
            return string.Format("SimulatorInfo: {0}, StudentID: {1}, InstructorID: {2}, StudentFingerprint: {3}, InstructorFingerprint: {4}, StudentCPF: {5}, InstructorCPF: {6}, SessionID: {7}, StudentEmail={8}, InstructorEmail={9}, StudentCIP:{10}, InstructorCIP={11}, AuthenticationType={12}, SWType={13}, ProductType={14}, Status: {15}, BeginTime: {16}, EndTime: {17}, ExerciseResults: {18}, Photos: {19}", SimulatorInfo, StudentID, InstructorID, StudentFingerprint, InstructorFingerprint, StudentCPF, InstructorCPF, SessionID, StudentEmail, InstructorEmail, StudentCIP, InstructorCIP, AuthenticationType, SWType, ProductType, Status, BeginTime, EndTime, ExerciseResults, Photos);
        }
    }

    //Claro que es un pasamanos, pero bueno no se puede meter la lista en el objeto por no ser raiz
    public class Photo {
        /// <summary>
        /// Serialized as a PHOTO_DESCRIPTION child inside each list item.
        /// </summary>
        [XmlElement("PHOTO_DESCRIPTION")] public string Description { get; set; }        

        public override string ToString() {
            return string.Format("[Photo: Description={0}]", Description);
        }
    }
    
    [XmlRoot("SESSION_END_RESPONSE")]
    public class SessionEndResponseMessage
    {
        [XmlElement("RETURN_CODE")] public string ReturnCode {get;set;}
        [XmlElement("RETURN_MESSAGE")] public string ReturnMessage {get;set;}
            
        public override string ToString ()
        {
            return string.Format ("[SessionEndResponse: Return Code={0}, ReturnMessage={1}", ReturnCode, ReturnMessage);
        }
    }   
}
