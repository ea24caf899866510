/*
 * Marks a spawn location in the scene and keeps, for each vehicle menu key, a flag saying whether
 * that vehicle may spawn there. Init or Reset fill the flag list from VehicleDatabaseHelper and
 * carry over existing flags. CalculateSpawnPosition snaps the object's own transform onto the
 * first surface Raycast finds on the chosen layers, tilting it to the surface normal while keeping
 * its yaw. CalculatedSpawnPoint and CalculatedSpawnRotation then read that transform back.
 */
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using UnityEngine;
using VehicleDatabase;

public class SpawnPointDescriptor : MonoBehaviour
{
    /// <summary>
    /// Serializable, so the per-vehicle flags are saved with the component and editable in the
    /// inspector; name holds a menu key from VehicleDatabaseHelper.
    /// </summary>
    [System.Serializable]
    public class VehicleIsSpawnable
    {
        public bool canSpawn;
        public string name = string.Empty;

        public VehicleIsSpawnable(string name, bool canSpawn)
        {
            this.name = name;
            this.canSpawn = canSpawn;
        }
    }

    public bool instructorCanSpawn = true;
    public bool studentCanSpawn = true;
    [SerializeField]
    public List<VehicleIsSpawnable> vehicles = new List<VehicleIsSpawnable>();

    public LayerMask layers;

    /// <summary>
    /// Also the number of downward casts Raycast makes before giving up; each retry starts 10 units
    /// higher than the last.
    /// </summary>
    [Range(1,10), Tooltip("Recursive iterations for searching a valid position")]
    public int depth = 10;
    
    /// <summary>
    /// Reads the live transform, so it reflects a surface position only after
    /// CalculateSpawnPosition has moved the object.
    /// </summary>
    public Vector3 CalculatedSpawnPoint
    {
        get
        {
            return transform.position;
        }
    }

    public Quaternion CalculatedSpawnRotation
    {
        get
        {
            return transform.rotation;
        }
    }

    public bool hasIntersected;

    /// <summary>
    /// Builds the list only when it is empty, so flags already serialized on the component survive.
    /// </summary>
    public void Init()
    {
        if (vehicles.IsEmpty())
        {
            LoadVehicles();
        }
    }

    /// <summary>
    /// Unity runs Reset when the component is added or reset in the inspector. Here it always
    /// rebuilds the list, keeping the flag of every name that still exists.
    /// </summary>
    public void Reset()
    {
        LoadVehicles();
    }

    void LoadVehicles()
    {
        // The copy is taken before clearing so old flags can still be looked up by name. Keys the
        // database no longer returns are dropped, new keys default to true, and among duplicate
        // stored names the first match wins.
        var old = new List<VehicleIsSpawnable>(vehicles);
        vehicles.Clear();
        foreach (var menuKey in VehicleDatabaseHelper.GetAllMenuKeys())
        {
            if (menuKey == "ERROR") continue;
            var previous = old.FirstOrDefault(v => v.name.Equals(menuKey));
            vehicles.Add(new VehicleIsSpawnable(menuKey, previous.IsNotNull() ? previous.canSpawn : true));
        }
    }

    // Posiciona el SpawnPoint en el punto del terreno o carretera
    public bool CalculateSpawnPosition()
    {
        RaycastHit raycastHit;
        hasIntersected = Raycast(out raycastHit, transform.position, depth);

        if (!hasIntersected)
        {
            Debug.LogError("Spawn Point init error. " + ToString(), gameObject);
        }

        // The transform is moved even when nothing was hit. In that case Raycast returned the
        // current position with transform.up as the normal, so the position stays put and the
        // rotation is rebuilt from the object's own up axis and yaw.
        var transformToModify = transform;
        transformToModify.position = raycastHit.point;
        var yRotationQuat = Quaternion.Euler(new Vector3(0, transformToModify.eulerAngles.y, 0));
        var normalAngle = Quaternion.FromToRotation(Vector3.up, raycastHit.normal);
        // Yaw is applied first and the normal tilt on top. For example, yaw 90 on flat ground
        // (normal = up) makes FromToRotation the identity, giving a pure 90° yaw; on a slope the
        // same heading is tilted to match the slope.
        transformToModify.rotation = normalAngle * yRotationQuat;
        return hasIntersected;
    }

    /// <summary>
    /// Calcula de forma recursiva la posición del punto de spawn en base a los layers indicados.
    /// </summary>
    /// <returns><c>true</c>, if teh raycast nothing <c>false</c>. Telling us if the raycast hitted something or nothing at all.</returns>
    /// <param name="raycastHit">Hit feedback.</param>
    /// <param name="position">Position to check.</param>
    /// <param name="depth">Maximum recursion iterations.</param>
    public bool Raycast(out RaycastHit raycastHit, Vector3 position, int depth)
    {
        if (depth == 0)
        {
            raycastHit = new RaycastHit();
            raycastHit.point = transform.position;
            raycastHit.normal = transform.up;
            return false;
        }

        // Each cast reaches 100 units down from position, on the layers mask only. A point at y=0
        // under ground at y=25 misses from 0 and from 10, then hits from 30 on the third cast.
        if (Physics.Raycast(position, Vector3.down, out raycastHit, 100, layers))
        {
            return true;
        }

        // Si no encuentra ninguna posición válida sube 10 unidades el raycast
        position = position + 10 * Vector3.up;
        // depth counts down to the base case above, so a positive starting depth gives at most
        // that many casts. With depth 10 they span from 100 units below to 90 above the starting
        // point.
        --depth;
        return Raycast(out raycastHit, position, depth);
    }

    public override string ToString()
    {
        return string.Format("[SpawnPointDescriptor: CalculatedSpawnPoint={0}, CalculatedSpawnRotation={1}]", CalculatedSpawnPoint, CalculatedSpawnRotation);
    }

    
}
