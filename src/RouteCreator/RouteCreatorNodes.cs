namespace RouteCreator
{
    // The node kinds of the route creator's tree. The DependencySolver keeps one prefab of each
    // (its Node-typed fields) and builds them with Create<T>; what each one shows or edits lives
    // on its prefab, of which the scripts hold nothing more than these names.

    /// <summary>Top of a route manager's node tree; removing it removes the whole tree.</summary>
    public class Root : Node { }

    /// <summary>Shows every traffic lane so that a route can be started or edited on them.</summary>
    public class AllLanes : Node { }

    /// <summary>The lanes that can be taken from a node of the route.</summary>
    public class LaneFromNode : Node { }

    /// <summary>Shows a finished route without editing it.</summary>
    public class RouteVisor : Node { }

    /// <summary>One traffic lane of the tree.</summary>
    public class Lane : Node { }

    /// <summary>A lane of which only the start node has been chosen.</summary>
    public class LaneWithOnlyStartNode : Node { }

    /// <summary>The last point of the route.</summary>
    public class LastPoint : Node { }

    /// <summary>The popup that confirms a route action.</summary>
    public class ConfirmPopup : Node { }

    /// <summary>A leaf of the tree.</summary>
    public class Leaf : Node { }

    /// <summary>A leaf aligned with its lane.</summary>
    public class AlignLeaf : Node { }

    /// <summary>The connectors between lanes.</summary>
    public class Connectors : Node { }

    /// <summary>A leaf standing on one point.</summary>
    public class PointLeaf : Node { }

    /// <summary>The popup that edits the route's settings through its IRouteEditor.</summary>
    public class EditRoutePopup : Node { }
}
