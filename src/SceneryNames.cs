/// <summary>
/// Scene name constants; as const strings they are compiled into each caller.
/// </summary>
public static class SceneryNames
{
    public const string MOUNTAIN_PASS = "MountainPass";
    public const string TEST_LAND = "Testland";
    public const string MINE_LAND = "Mineland";
}
