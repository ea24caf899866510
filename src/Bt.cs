/// <summary>
/// The menu buttons the UI input module reads, as input action ids of the Menu category
/// (<see cref="RewiredActions"/>): accept and back, and the four directions.
/// </summary>
public static class Bt
{
    public const int KEY_RETURN = RewiredActions.Menu_Menu_Accept;
    public const int KEY_ESC = RewiredActions.Menu_Previous_Menu;
    public const int JOY_STICK_UP = RewiredActions.Menu_Menu_Up;
    public const int JOY_STICK_DOWN = RewiredActions.Menu_Menu_Down;
    public const int JOY_STICK_LEFT = RewiredActions.Menu_Menu_Left;
    public const int JOY_STICK_RIGHT = RewiredActions.Menu_Menu_Right;
}
