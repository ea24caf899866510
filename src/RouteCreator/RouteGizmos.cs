using UnityEngine;

namespace RouteCreator.Factory
{
    /// <summary>
    /// Draws a route in the scene view: a sphere at each point (drawNodes) and a line between
    /// consecutive points (drawEdges).
    /// </summary>
    public class RouteGizmos : MonoBehaviour
    {
        public bool drawNodes;
        public bool drawEdges;
        public float nodeRadius = 0.5f;
        public Color color = Color.cyan;

        private Route route;

        public void SetRoute(Route route)
        {
            this.route = route;
        }

        private void OnDrawGizmos()
        {
            if (route == null)
            {
                return;
            }
            Gizmos.color = color;
            for (int i = 0; i < route.Count; i++)
            {
                if (drawNodes)
                {
                    Gizmos.DrawSphere(route[i].position, nodeRadius);
                }
                if (drawEdges && i + 1 < route.Count)
                {
                    Gizmos.DrawLine(route[i].position, route[i + 1].position);
                }
            }
        }
    }
}
