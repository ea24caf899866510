/// <summary>
/// Describes one session with text fields that are read-only from outside and a settable RowIndex.
/// In replay mode, SetOcclusionScene reads Scenery from it to choose which scene to load.
/// </summary>
public class SessionInfo {

    public const string EmptyValue = "-";

    public string SessionId { get; private set; }
    public string Date { get; private set; }
    public string Hour { get; private set; }
    public string StudentName { get; private set; }
    public string Scenery { get; private set; }
    public string Vehicle { get; private set; }
    public int RowIndex { get; set; }

    /// <summary>
    /// The default instance fills every text field with "-" and leaves SessionId empty.
    /// </summary>
    public SessionInfo() : this(EmptyValue, EmptyValue, EmptyValue, EmptyValue, EmptyValue) { }

    public SessionInfo(string date, string hour, string studentName, string scenery, string vehicle)
    {
        SessionId = string.Empty;
        Date = date;
        Hour = hour;
        StudentName = studentName;
        Vehicle = vehicle;
        Scenery = scenery;
    }

    /// <summary>
    /// Only this overload sets SessionId; the five-argument one leaves it empty.
    /// </summary>
    public SessionInfo(string sid, string date, string hour, string studentName, string scenery, string vehicle)
    {
        SessionId = sid;
        Date = date;
        Hour = hour;
        StudentName = studentName;
        Vehicle = vehicle;
        Scenery = scenery;
    }

}
