/*
 * Field a search looks in: titles, descriptions, locutions or goals.
 */
namespace TellaDor.Services
{
    public enum SEARCH_TYPE
    {
        TITLES,
        DESCRIPTIONS,
        LOCUTIONS,
        GOALS
    }
}
