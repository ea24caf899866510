/*
 * Lists resource kinds, route entity and loop modes, and class grouping options.
 */
namespace TrainingManager
{
    /// <summary>
    /// IMAGE is an alias of Image, so both names share the value zero.
    /// </summary>
    public enum ResourceType { Image, Other, Exercise, IMAGE = Image }

    public enum RouteEntityMode { One, Many, }

    public enum RouteLoopMode { OnceDissapear, OnceStop, Loop }
}


namespace TypeReferences
{
    public enum ClassGrouping
    {
        None,
        ByNamespace,
        ByNamespaceFlat,
        ByAddComponentMenu,
    }
}
