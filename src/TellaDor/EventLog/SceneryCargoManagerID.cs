/*
 * Scenery cargo manager event codes: the cargo operation is 263 and dumper gone is 272.
 */
namespace TellaDor.EventLog
{
    public enum SceneryCargoManagerID
    {
        CARGO_OPERATION = 263,
        DUMPER_GONE = 272
    }
}
