/*
 * Draws editor gizmos at the object's position. It draws three rays along the local right, up and
 * forward axes, each with its own length and colour. It also draws a sphere whose radius and
 * colour come from the center settings, filled when solid is set and wireframe otherwise.
 */
using UnityEngine;

public class PivotDrawer : MonoBehaviour
{
    public bool solid;

    public  Drawer center;
    public  Drawer x;
    public  Drawer y;
    public  Drawer z;

    [System.Serializable]
    public class Drawer
    {
        public float size = 1;
        public Color color = Color.white;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = x.color;
        Gizmos.DrawRay(transform.position, transform.right * x.size);

        Gizmos.color = y.color;
        Gizmos.DrawRay(transform.position, transform.up * y.size);

        Gizmos.color = z.color;
        Gizmos.DrawRay(transform.position, transform.forward * z.size);

        Gizmos.color = center.color;

        if (solid)
        {
            Gizmos.DrawSphere(transform.position, center.size);
        }
        else
        {
            Gizmos.DrawWireSphere(transform.position, center.size);
        }
    }
}
