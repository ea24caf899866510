// Stand-in for the common tools' collider helpers (renamed NorvoVia in src): finds solid colliders; gizmos are not drawn.
using System.Linq;
using UnityEngine;

namespace NorvoVia
{
    public static class ColliderUtility
    {
        public static Collider[] GetSolidColliders(Transform root, bool includeInactive = false) => root.GetComponentsInChildren<Collider>(includeInactive).Where(c => !c.isTrigger).ToArray();
        public static void DrawColliderGizmos(Collider[] colliders, Color color, bool wireframe, bool includeDisabled) { }
    }
}
