/// <summary>
/// Fixed set of four rumble effects, each holding the integer that Value hands to the platform; the
/// private constructor blocks new instances.
/// </summary>
public class RumbleType
{
    private readonly int DOFValue;

    public static RumbleType StallEffect = new RumbleType(0);
    public static RumbleType IgnitionEffect = new RumbleType(1);
    public static RumbleType SmoothTerrain = new RumbleType(2);
    public static RumbleType RoughTerrain = new RumbleType(3);

    public int Value { get { return DOFValue; } }

    private RumbleType(int dofValue)
    {
        DOFValue = dofValue;
    }
}
