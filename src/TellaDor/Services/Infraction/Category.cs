/*
 * Infraction categories; Security is 0 and so the default value.
 */
namespace TellaDor.Services.Infraction
{
    public enum Category
    {
        Security,
        Efficiency
    }
}
