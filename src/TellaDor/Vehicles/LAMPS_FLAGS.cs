/*
 * Lamp values are distinct powers of two so they can be combined bitwise; OFF is 1, so zero names
 * no lamp.
 */
namespace TellaDor.Vehicles{
    public enum LAMPS_FLAGS
    {
        OFF = 1,
        LOW_BEAM = 2,
        HIGH_BEAM = 4,
        STOP = 8,
        REVERSING = 16,
        POSITION = 32,
        FRONTFOG = 64,
        REARFOG = 128,
        LEFT_BLINKER = 256,
        RIGHT_BLINKER = 512,
    }
}
