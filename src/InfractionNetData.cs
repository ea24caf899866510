/// <summary>
/// Plain record of one infraction: its id, category id, locution text, time and points, all public
/// fields with no checks.
/// </summary>
public class InfractionNetData
{
    public int infractionId;
    public int categoryId;
    public string locution;
    public float time;
    public int points;
}
