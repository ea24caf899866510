/*
 * Describes a sprite animation by its atlas, sprite prefix, minValue-to-maxValue range, seconds
 * per frame and playback mode; PLAY_AND_STOP is zero.
 */
namespace TellaDor.HUD
{
    public enum ANIM_PLAYBACK_MODE {
        PLAY_AND_STOP,
        PLAY_LOOP,
        PLAY_AND_REVERSE
    }

    public interface IAnimDefinition {

        string atlas { get; }
        string spritePrefix { get; }
        int minValue { get; }
        int maxValue { get; }
        ANIM_PLAYBACK_MODE playbackType { get; }
        float frameSeconds { get; }
    }
}
