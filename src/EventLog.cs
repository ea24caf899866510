/*
 * Serializable history records for infractions, breakdowns, environment changes and scenery cargo
 * values. Constructors turn raw data into display strings: a three-digit zero-padded id, an mm:ss
 * time and, where a localization service is given, a localized body. The source object is kept in
 * customData but excluded from XML, so only string properties are written. HistoryLog holds its
 * values in XML-ignored properties that its two subclasses expose under their own element names,
 * while EventHistory subclasses serialize Id, Time and Body directly.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Xml.Serialization;
using TellaDor.Services.Infraction;
using TellaDor.Services;

/// <summary>
/// XmlInclude lets XmlSerializer write and read these two subclasses where an EventLog is declared.
/// </summary>
[Serializable, XmlInclude(typeof(SecurityHistoryLog)), XmlInclude(typeof(EfficiencyHistoryLog))]
public class EventLog {

	/// <summary>
	/// Not serialized, so a deserialized record has customData null.
	/// </summary>
	[XmlIgnore]
	public object customData;
	
	public EventLog () {
	}

	public EventLog(object obj)
	{
		this.customData = obj;
	}
	
	/// <summary>
	/// Plain cast of customData: another stored type throws InvalidCastException, and a null
	/// customData gives null for a reference T but throws for a non-nullable value T.
	/// </summary>
	public T GetEvent<T>()
	{
		return (T)this.customData;
	}
}

[Serializable]
public class HistoryLog :  EventLog{
	
	public HistoryLog () : base(){
	}

	public HistoryLog(InfractionEventData infraction) : base(infraction){
		// Id 7 becomes "007"; ids of 1000 or more keep all their digits.
		InfractionErrorId 		 = ((int)infraction.Id).ToString("000");
		// Time is in seconds: 125.4 gives Minutes 2 and Seconds 5, so "02:05"; hours are dropped,
		// so 3725 s also reads "02:05".
		TimeSpan t 				 = TimeSpan.FromSeconds(infraction.Time);
		InfractionTime		     = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
		InfractionErrorCategory  = infraction.Category.ToString();
		InfractionErrorCounter   = infraction.Count;
	}

	/// <summary>
	/// Same as the one-argument constructor, plus a body looked up through the localization service
	/// by the infraction's LocutionKey.
	/// </summary>
	public HistoryLog(InfractionEventData infraction,ILocalizationService localization) : base(infraction){
		InfractionErrorId 		 = ((int)infraction.Id).ToString("000");
		TimeSpan t 				 = TimeSpan.FromSeconds(infraction.Time);
		InfractionTime		     = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
		InfractionErrorCategory  = infraction.Category.ToString();
		InfractionBody 			 = localization.Get(infraction.LocutionKey);
		InfractionErrorCounter   = infraction.Count;
	}

    	/// <summary>
    	/// These five properties are XmlIgnore'd; subclasses serialize id, time and body through
    	/// their own named wrappers, so category and counter never reach the XML.
    	/// </summary>
    	[XmlIgnore]
    	public string InfractionErrorCategory 	 { get; set; }

		[XmlIgnore]
		public int InfractionErrorCounter 	 	 { get; set; }
	
		[XmlIgnore]
		public string InfractionErrorId 		 { get; set; }
    
    	[XmlIgnore]
    	public string InfractionTime 			 { get; set; }
	
		[XmlIgnore]
		public string InfractionBody 			 { get; set; }

	public override string ToString()
	{
		return "[InfractionHistoryLog: InfractionErrorId=" + InfractionErrorId + ", InfractionTime=" + InfractionTime + ", InfractionBody=" + InfractionBody + "]";
	}
}

[Serializable]
public class SecurityHistoryLog : HistoryLog{
	
	public SecurityHistoryLog () {
	}

	public SecurityHistoryLog(InfractionEventData infraction) : base(infraction){

	}

	public SecurityHistoryLog(InfractionEventData infraction, ILocalizationService localization) : base(infraction, localization){

	}

	/// <summary>
	/// Wrapper over InfractionErrorId so the id serializes as SECURITY_ERROR_ID; setting it during
	/// deserialization fills the base property.
	/// </summary>
	[XmlElementAttribute("SECURITY_ERROR_ID")]
	public string ErrorId {
		get {
			return InfractionErrorId;
		}

		set {
			InfractionErrorId = value;
		}
	}

	[XmlElementAttribute("SECURITY_ERROR_TIME")]
	public string Time {
		get {
			return InfractionTime;
		}

		set {
			InfractionTime = value;
		}
	}

	[XmlElementAttribute("SECURITY_ERROR_BODY")]
	public string Body {
		get {
			return InfractionBody;
		}

		set {
			InfractionBody = value;
		}
	}

	public override string ToString()
	{
		return "[SecurityHistoryLog: InfractionErrorId=" + ErrorId + ", InfractionTime=" + Time + ", InfractionBody=" + Body + "]";
	}
}

[Serializable]
public class EfficiencyHistoryLog : HistoryLog {

	public EfficiencyHistoryLog() {
	}

	public EfficiencyHistoryLog(InfractionEventData infraction) : base(infraction){
		
	}

	public EfficiencyHistoryLog(InfractionEventData infraction, ILocalizationService localization) : base(infraction, localization){
		
	}

    /// <summary>
    /// Same wrappers as SecurityHistoryLog, with EFFICIENCY_ element names.
    /// </summary>
    [XmlElementAttribute("EFFICIENCY_ERROR_ID")]
    public string ErrorId {
		get
        {
			return InfractionErrorId;
		}
		set
        {
			InfractionErrorId = value;
		}
	}

	[XmlElementAttribute("EFFICIENCY_ERROR_TIME")]
	public string Time {
		get
        {
			return InfractionTime;
		}
		set
        {
			InfractionTime = value;
		}
	}

	[XmlElementAttribute("EFFICIENCY_ERROR_BODY")]
	public string Body {
		get
        {
			return InfractionBody;
		}
		set
        {
			InfractionBody = value;
		}
	}

	public override string ToString()
	{
		return "[EfficiencyHistoryLog: InfractionErrorId=" + ErrorId + ", InfractionTime=" + Time + ", InfractionBody=" + Body + "]";
	}
}

#region logging data

/// <summary>
/// Unlike HistoryLog, stores Id, Time and Body as its own serialized auto-properties.
/// </summary>
[Serializable]
public class EventHistory : EventLog {
	
	public EventHistory () {
	}

	public EventHistory(object obj) :base(obj) {
	}

	[XmlElementAttribute("EVENT_ID")]
	public string Id {
		get;set;
	}
	
	[XmlElementAttribute("EVENT_TIME")]
	public string Time {
		get;set;
	}

	[XmlElementAttribute("EVENT_BODY")]
	public string Body {
		get;set;
	}
}

[Serializable]
public class BreakdownHistoryLog : EventHistory {
	
	public BreakdownHistoryLog () {
	}

	public BreakdownHistoryLog(VehicleDynamics.Breakdown.Breakdown breakdown, float time, ILocalizationService localization) : base(breakdown) {
		// Parses the breakdown's Id text into a SocratesBreakdownID, passing Unknown as the
		// fallback, and formats that enum's number as three digits.
		var idNumeric 	   = StringUtils.ToEnum<TellaDor.EventLog.SocratesBreakdownID>(breakdown.Id.ToString(), TellaDor.EventLog.SocratesBreakdownID.Unknown);
		this.Id 		   = ((int)idNumeric).ToString("000");
		TimeSpan t 		   = TimeSpan.FromSeconds(time);
		this.Time 		   = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
		this.Body 		   = localization.Get(breakdown.Locution);
	}

	public override string ToString()
	{
		return string.Format ("[BreakdownHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
	}	
}

[Serializable]
public class EventHistoryLog : EventHistory {

	public EventHistoryLog (){
	}

	/// <summary>
	/// Sets only Id and Time; Body stays null.
	/// </summary>
	public EventHistoryLog (int id, float time){
		this.Id 	   = id.ToString("000");
		TimeSpan t 	   = TimeSpan.FromSeconds(time);
		this.Time 	   = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
	}

	public override string ToString(){
		return string.Format ("[EventHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
	}
}

[Serializable]
public class EnvironmentHistoryLog : EventHistoryLog {
	
	public EnvironmentHistoryLog () {
	}

	/// <summary>
	/// Does not chain to the (id, time) constructor; it repeats that formatting and adds a body
	/// localized from val.
	/// </summary>
	public EnvironmentHistoryLog (int id, string val, float time, ILocalizationService localization){
		this.Id        = id.ToString("000");
		TimeSpan t 	   = TimeSpan.FromSeconds(time);
		this.Time 	   = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
		this.Body 	   = localization.Get(val);
	}

	public override string ToString(){
		return string.Format ("[EnvironmentHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
	}
}

[Serializable]
public class SceneryCargoHistoryLog : EventHistoryLog {
	
	public SceneryCargoHistoryLog () {
	}

	public SceneryCargoHistoryLog (int id, float val, float time){
		this.Id        = id.ToString("000");
		TimeSpan t 	   = TimeSpan.FromSeconds(time);
		this.Time 	   = string.Format("{0:D2}:{1:D2}", t.Minutes, t.Seconds);
		// Body is the value with two decimals in the current culture, e.g. 3.14159 gives "3.14".
		this.Body 	   = val.ToString("0.00");
	}

	public override string ToString(){
		return string.Format ("[SceneryCargoHistoryLog: Id={0}, Time={1}, Body={2}]", Id, Time, Body);
	}
}
#endregion
