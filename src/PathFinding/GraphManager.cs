using UnityEngine;

namespace PathFinding
{
    /// <summary>
    /// Holds the walking graph of a passengers section on its own object under the section, so the
    /// passengers' state machines can be handed the graph to walk along.
    /// </summary>
    public class GraphManager : MonoBehaviour
    {
        public Graph Graph { get; private set; }

        /// <summary>
        /// Makes a child object named name under parent, at its origin, holding the graph (which
        /// may be null for a section without one).
        /// </summary>
        public static GraphManager Create(string name, Transform parent, Graph graph)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            GraphManager manager = go.AddComponent<GraphManager>();
            manager.Graph = graph;
            return manager;
        }
    }

    /// <summary>
    /// Asset that keeps a passengers walking graph, chosen per circulation direction by the
    /// scenery's passengers graph setting.
    /// </summary>
    [CreateAssetMenu(fileName = "GraphAsset.asset", menuName = "PathFinding/Graph Asset")]
    public class GraphAsset : ScriptableObject
    {
        public Graph graph;
    }
}
