/*
 * Result types for interop calls. InterOpResult holds a return code, message, title, interrupt
 * flag and optional exception, maps to a <result> XML element with returnCode and hasToInterrupt
 * attributes, and turns itself into PopUpData for display. The subclasses add only constructors,
 * plus a loginCodes field on the login and logout results, so they all share the same
 * serialization and Success rule. TPSource is a separate attribute that carries a path string.
 */
using System;
using TellaDor.HUD;
using System.Xml.Serialization;

namespace TellaDor.Services.Interop
{

    /// <summary>
    /// Adds only constructors; the interrupt flag defaults to false.
    /// </summary>
    internal class BeginExerciseInteropResult : InterOpResult
    {
        public BeginExerciseInteropResult() : base() { }
        public BeginExerciseInteropResult(int returnCode, string message, bool hastointerrupt = false) : base(returnCode, message, hastointerrupt) { }
    }

    [XmlRoot("result")]
    public class InterOpResult : IInterOpResult, IToPopupData
    {
        /// <summary>
        /// Reused by ToPopupData, which overwrites its title, message and buttons on every call.
        /// </summary>
        protected PopUpData cachedPopupData;

        [XmlElement("title")]
        protected string _Title;

        /// <summary>
        /// Has no XML attribute of its own; XmlSerializer reaches it through ReturnCodeAttribute.
        /// </summary>
        protected int _ReturnCode;

        [XmlElement("message")]
        protected string _Message;

        protected bool _HasToInterrupt;

        /// <summary>
        /// Carries the return code as the returnCode attribute for XmlSerializer.
        /// </summary>
        [XmlAttribute("returnCode")]
        public int ReturnCodeAttribute
        {
            get { return _ReturnCode; }
            set { _ReturnCode = value; }
        }

        /// <summary>
        /// Carries the interrupt flag as the hasToInterrupt attribute for XmlSerializer.
        /// </summary>
        [XmlAttribute("hasToInterrupt")]
        public bool HasToInterruptAttribute
        {
            get { return _HasToInterrupt; }
            set { _HasToInterrupt = value; }
        }

        /// <summary>
        /// Not part of the XML form, so a deserialized result carries no inner exception.
        /// </summary>
        [XmlIgnore]
        protected Exception _InnerException;

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor; fields start at their defaults
        /// until the XML fills them.
        /// </summary>
        public InterOpResult() {}

        public InterOpResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt)
        {
            _ReturnCode = m_ReturnCode;
            _Message = m_Message;
            _HasToInterrupt = m_HasToInterrupt;
        }

        /// <summary>
        /// Sets code, message and flag through the three-argument constructor before storing the
        /// exception.
        /// </summary>
        public InterOpResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException)
          : this(m_ReturnCode, m_Message, m_HasToInterrupt)
        {
            _InnerException = m_InnerException;
        }

        public virtual string Title
        {
            get { return _Title; }
            set { _Title = value; }
        }

        public virtual int ReturnCode { get { return _ReturnCode; } }

        /// <summary>
        /// No constructor here sets ErrorGroup or ErrorCode, so both start at 0, and both stay out
        /// of the XML.
        /// </summary>
        [XmlIgnore]
        public int ErrorGroup { get; set; }

        [XmlIgnore]
        public int ErrorCode { get; set; }

        [XmlIgnore]
        public object PayLoad { get; set; }

        /// <summary>
        /// Ignores ReturnCode: new InterOpResult(7, "m", false) reports true until ErrorGroup or
        /// ErrorCode is set to a non-zero value.
        /// </summary>
        public virtual bool Success { get { return this.ErrorCode == 0 && this.ErrorGroup == 0; } }

        public virtual string Message {
            get { return this._Message;  }
            set { _Message = value; } 
        }

        public virtual bool HasToInterrupt { get { return _HasToInterrupt; } }

        public virtual Exception InnerException { get { return _InnerException; } }

        /// <summary>
        /// Buttons is 0 when the result must interrupt and 1 otherwise. The title comes from
        /// _Title, which the constructors leave unset, so it is null unless Title was assigned.
        /// </summary>
        public virtual PopUpData ToPopupData()
        {
            this.cachedPopupData.title = this._Title;
            this.cachedPopupData.message = this._Message;
            this.cachedPopupData.buttons = this._HasToInterrupt ? 0 : 1;
            return this.cachedPopupData;
        }
        
    }

    public class SystemCheckResult : InterOpResult, ISystemCheckResult
    {
        public SystemCheckResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
        { }

        public SystemCheckResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
        { }
    }

    public class EndResult : InterOpResult
    {
        public EndResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt = false) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
        { }

        public EndResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
        { }
    }

    internal class ExerciseInfoInteropResult : InterOpResult
    {
        public ExerciseInfoInteropResult() : base() { }
        public ExerciseInfoInteropResult(int returnCode, string message, bool hastointerrupt = false) : base(returnCode, message, hastointerrupt) { }
    }

    public class InitialLoginInteropResult : InterOpResult, IInitialLoginInteropResult
    {
        public InitialLoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt = false) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
        { }

        public InitialLoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
        { }
    }

    /// <summary>
    /// Attribute whose only data is the Path string given to its constructor.
    /// </summary>
    public class TPSource : Attribute
    {
        public string Path;
        public TPSource(string path)
        {
            this.Path = path;
        }
    }

    public class LoginInteropResult : InterOpResult
    {
        /// <summary>
        /// Not set by any constructor, so it holds the default LOGIN_CODES value until assigned.
        /// </summary>
        public LOGIN_CODES loginCodes;

        public LoginInteropResult() : base() { }
        public LoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt = false) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
        { }

        public LoginInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
        { }
    }

    public class LogoutInteropResult : InterOpResult
    {
        /// <summary>
        /// As in LoginInteropResult, every constructor leaves it at its default.
        /// </summary>
        public LOGIN_CODES loginCodes;

        public LogoutInteropResult() : base() { }
        public LogoutInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt = false) : base(m_ReturnCode, m_Message, m_HasToInterrupt)
        { }

        public LogoutInteropResult(int m_ReturnCode, string m_Message, bool m_HasToInterrupt, Exception m_InnerException) : base(m_ReturnCode, m_Message, m_HasToInterrupt, m_InnerException)
        { }
    }
}
