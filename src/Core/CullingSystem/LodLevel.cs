namespace Core.CullingSystem
{
    /// <summary>
    /// Lod level calculated from the distance between camera an object.
    /// </summary>
    public enum LodLevel
    {
        VeryNear,
        Near,
        MidNear,
        Mid,
        MidFar,
        Far,
        VeryFar,
        /// <summary>
        /// Invalid is int.MaxValue, far above VeryFar at 6, so it compares greater than every real
        /// level.
        /// </summary>
        Invalid = 2147483647
    }

    public enum Priority
    {
        LOW,
        MEDIUM,
        HIGH
    }

    public enum VolumePrecision
    {
        Center,
        CenterXZ,
        Full,
        DobleFull
    }
}
