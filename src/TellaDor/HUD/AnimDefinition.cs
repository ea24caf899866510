namespace TellaDor.HUD
{
    /// <summary>
    /// A sprite animation read from the GUI manager configuration: the frames are the sprites
    /// spritePrefix + minValue .. spritePrefix + maxValue of the atlas, each shown frameSeconds,
    /// played once, in a loop or back and forth.
    /// </summary>
    public class AnimDefinition : IAnimDefinition
    {
        public string atlas { get; set; }
        public string spritePrefix { get; set; }
        public int minValue { get; set; }
        public int maxValue { get; set; }
        public ANIM_PLAYBACK_MODE playbackType { get; set; }
        public float frameSeconds { get; set; }
    }
}
