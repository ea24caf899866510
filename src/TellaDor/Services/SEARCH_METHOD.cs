/*
 * Match method: prefix match (STARTS_WITH, 0) or substring match.
 */
namespace TellaDor.Services
{
    public enum SEARCH_METHOD
    {
        STARTS_WITH,
        CONTAINS
    }
}
