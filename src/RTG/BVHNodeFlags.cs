using System;

namespace RTG {

// Used internally to mark a box volume
// hierarchy node as a root and/or terminal node.
[Flags]
public enum BVHNodeFlags {
    /// <summary>
    /// Single-bit values, so a node can be both Root and Terminal (value 3).
    /// </summary>
    None     = 0,
    Root     = 1,
    Terminal = 2
}

} // Namespace RTG
