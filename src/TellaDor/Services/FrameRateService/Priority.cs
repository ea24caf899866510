/*
 * Four levels with explicit values 0 to 3, so numeric comparison orders LOW < MID_LOW < MID_HIGH <
 * HIGH.
 */
namespace TellaDor.Services.FrameRateService
{
    public enum Priority
    {
        LOW = 0,
        MID_LOW = 1,
        MID_HIGH = 2,
        HIGH = 3
    }
}
