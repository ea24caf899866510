/// <summary>
/// Wraps the labelTypes enum, whose eight choices combine labels, values and percents.
/// </summary>
public static class WMG_Enums {
    public enum labelTypes {
        None,
        Labels_Only,
        Labels_Percents,
        Labels_Values,
        Labels_Values_Percents,
        Values_Only,
        Percents_Only,
        Values_Percents
    }
}
