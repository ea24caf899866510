using TellaDor;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using MojoSharp.SmartObjects;
using MojoSharp.Context;
using IVehicleService = VehicleDynamics.IVehicleService;
using TellaDor.Vehicles;
using Zenject;

/// <summary>
/// Checks whether every footprint corner of the user vehicle and its trailers lies inside a
/// trigger's four vertical planes; setup runs only once the orchestrator reports load complete.
/// </summary>
public class IsInsideTriggerAutomotive : IsInsideTriggerHelper, IIsInsideTriggerHelper, IInitializable
{
    [Inject]
    private IConfiguration configuration;

    private IUserVehicle[] _trailers;
    private bool _hasTrailers;
    private int _trailerCount;


    /// <summary>
    /// Layout is four corners for the lead vehicle, then four per trailer in trailer order; two
    /// trailers give 12 entries.
    /// </summary>
    private Vector3[] _uvWorldCorners; /*Corner positions of user vehicle and trailers (if any) in world coordinates*/
    private Vector3[] _localCornersPos = new Vector3[4]; /*Corner positions of a single vehicle in local coordinates*/
    private Vector3 _uvMeshExtents; /*Mesh size or extents (half-depth, half-width, half-length) of user vehicle*/ 
    private Vector3[] _trailerMeshExtents; /*Mesh size of each trailer*/
    private Vector3 _uvBoundsCentre; /*Local bounding box centre of user vehicle's main mesh*/
    private Vector3[] _trailerCentres; /*Local positions of trailer's bouding box centres*/

    public void Initialize() {
        orchestrator.OnLoadComplete += Init;
    }

    private void Init() {
        IsInsideTriggerInit(tmSceneService.MojoManager.Context);
    }

    /// <summary>
    /// Retrieves vehicle bounding box info
    /// </summary>
    private void SetUserVehicleInitInfo() {
        GetCentreAndBounds(vehicleService.MainVehicle, out _uvBoundsCentre, out _uvMeshExtents);

        // If there is one or more trailers, fetch their centre and bounds and fill appropriate data structures
        if (ObjectUtil.IsNotNull(vehicleService.Trailers) && vehicleService.Trailers.Count() > 0)
        {
            _trailers = vehicleService.Trailers;
            _trailerCount = _trailers.Length;

            // Four extra corners for each trailer
            _uvWorldCorners = new Vector3[4 + 4 * _trailerCount];

            // Set again on each init; a later init without trailers clears it.
            _hasTrailers = true;
        }
        else
        {
            _uvWorldCorners = new Vector3[4];
            _hasTrailers = false;
            _trailerCount = 0;
        }

        if (_hasTrailers)
        {
            // Centres and extents are stored by trailer index, so entry i must match _trailers[i]
            // when corners are computed.
            List<Vector3> trailerCentres = new List<Vector3>();
            List<Vector3> trailerMeshExtents = new List<Vector3>();

            foreach (IUserVehicle trailer in _trailers)
            {
                Vector3 bounds;
                Vector3 extents;
                GetCentreAndBounds(trailer, out bounds, out extents);
                trailerCentres.Add(bounds);
                trailerMeshExtents.Add(extents);
            }

            _trailerCentres = trailerCentres.ToArray();
            _trailerMeshExtents = trailerMeshExtents.ToArray();
        }


    }

    /// <summary>
    /// Gets an <see cref="IUserVehicle"/> model's bouding box centre and dimensions via <see cref="EncapsulateColliderUtility"/> component. 
    /// If the latter is not found, it retrieves the same information via the <see cref="VehicleMeshDescriptor.mainSkinnedMesh"/>'s bounds property. 
    /// </summary>
    private void GetCentreAndBounds(IUserVehicle vehicle, out Vector3 uvBoundsCentre, out Vector3 uvMeshExtents)
    {
        // Zero defaults mean a vehicle with neither component collapses to a single point at its
        // model position, so the check tests only that point.
        uvBoundsCentre = Vector3.zero;
        uvMeshExtents = Vector3.zero;
        EncapsulateColliderUtility colUtil = vehicle.GetComponentInVehicle<EncapsulateColliderUtility>();

        if (colUtil != null)
        {
            uvBoundsCentre = colUtil.localBounds.center;
            uvMeshExtents = colUtil.localBounds.extents;
        }
        else
        {
            Debug.LogWarning($"IsInsideTriggerAutomotive: Could not get EncapsulateColliderUtility component from '{vehicle}'. Trying to get main mesh instead.");
            VehicleMeshDescriptor vehMeshDescriptor = vehicle.GetComponentInVehicle<VehicleMeshDescriptor>();
            if (vehMeshDescriptor != null)
            {
                uvBoundsCentre = vehMeshDescriptor.mainSkinnedMesh.localBounds.center;
                uvMeshExtents = vehMeshDescriptor.mainSkinnedMesh.localBounds.extents;
            }
            else
                Debug.LogError($"IsInsideTriggerAutomotive: Could not get VehicleMeshDescriptor from '{vehicle}'. IsInsideTrigger method will not work.");
        }
    }


    /// <summary>
    /// Triggers first, then vehicle data; IsInsideTrigger fails until both have run, because the
    /// corner array is still null.
    /// </summary>
    public void IsInsideTriggerInit(Context context)
    {
        SetTriggerInitInfo(context);
        SetUserVehicleInitInfo();
    }

    private int[] GetVertexIndices(int trailerIndex)
    {
        int[] indices = new int[4];
        // The 4 first indexes (0-3) are dedicated to the user vehicle - lead car. 4-7 for the corners of the 1st trailer and so on
        for (int i = 0; i < 4; i++)
        {
            // Trailer 0 maps to 4..7, trailer 1 to 8..11, skipping the lead vehicle's 0..3.
            indices[i] = (trailerIndex + 1) * 4 + i;
        }
        return indices;
    }

    /// <summary>
    /// Calculates vehicles' corner positions in world coordinates
    /// </summary>
    private void UvWorldCornersUpdate()
    {
        // Get user vehicle centre
        Vector3 uvCentrePos = vehicleService.MainVehicle.Model3D.transform.position + vehicleService.MainVehicle.Model3D.transform.TransformVector(_uvBoundsCentre);

        // Local corner positions
        _localCornersPos[0] = new Vector3(-_uvMeshExtents.x, 0, _uvMeshExtents.z);
        // Corners use only x and z, so the footprint is flat at the centre's height; vertical
        // extent is ignored because the trigger planes are vertical.
        _localCornersPos[1] = new Vector3(-_uvMeshExtents.x, 0, -_uvMeshExtents.z);
        _localCornersPos[2] = new Vector3(_uvMeshExtents.x, 0, -_uvMeshExtents.z);
        _localCornersPos[3] = new Vector3(_uvMeshExtents.x, 0, _uvMeshExtents.z);

        Vector3 uvForward = vehicleService.MainVehicle.Model3D.transform.forward;
        Vector3 uvSide = vehicleService.MainVehicle.Model3D.transform.right;

        // Corner world positions
        for (int j = 0; j < 4; j++)
        {
            // Corners are built from forward and right only, so model scale is not applied to the
            // extents, though it is applied to the centre offset through TransformVector.
            _uvWorldCorners[j] = uvCentrePos + uvForward * _localCornersPos[j].z + uvSide * _localCornersPos[j].x;
        }


        // Calculate trailer corner world positions as well, if any
        if (_hasTrailers)
        {
            for (int i = 0; i < _trailerCount; i++) 
            {
                // The bounds centre is local to the model, so it is transformed before being added
                // to the world position.
                Vector3 trCentrePos = _trailers[i].Model3D.transform.position + _trailers[i].Model3D.transform.TransformVector(_trailerCentres[i]);
                Vector3 trForward = _trailers[i].Model3D.transform.forward;
                Vector3 trSide = _trailers[i].Model3D.transform.right;

                // Retrieve corner indices for this particular trailer
                int[] vertexIndices = GetVertexIndices(i);

                // Local corner positions
                _localCornersPos[0] = new Vector3(-_trailerMeshExtents[i].x, 0, _trailerMeshExtents[i].z);
                _localCornersPos[1] = new Vector3(-_trailerMeshExtents[i].x, 0, -_trailerMeshExtents[i].z);
                _localCornersPos[2] = new Vector3(_trailerMeshExtents[i].x, 0, -_trailerMeshExtents[i].z);
                _localCornersPos[3] = new Vector3(_trailerMeshExtents[i].x, 0, _trailerMeshExtents[i].z);

                // j walks the four local corners while v walks this trailer's slot in the shared
                // array.
                int j = 0;
                // Corner world positions
                for (int v = vertexIndices[0]; v <= vertexIndices[3]; v++)
                {
                    try
                    {
                        _uvWorldCorners[v] = trCentrePos + trForward * _localCornersPos[j].z + trSide * _localCornersPos[j].x;
                        j++;
                    }
                    catch(Exception ex)
                    {
                        Debug.LogError(ex);
                    }

                }
            }
        }
    }

    /// <summary>
    /// Method to check if all vehicle's vertical parameters are inside the trigger
    /// </summary>
    public bool IsInsideTrigger(string triggerName, string pallet = "")
    {
        try
        {
            UvWorldCornersUpdate();

            // Throws KeyNotFoundException for an unknown trigger name, which the catch below turns
            // into false.
            foreach (Plane triggerPlane in _sceneTriggerPlanes[triggerName])
            {
                foreach (Vector3 uvWorldCorner in _uvWorldCorners)
                {
                    // Plane normals point into the trigger, so any corner on the back side of any
                    // plane means the vehicle is not fully inside.
                    if (!triggerPlane.GetSide(uvWorldCorner))
                        return false;
                }
            }
            // Also true when the corner array is empty, though initialisation always gives it at
            // least four entries.
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogError($"Could not finish IsInsideTrigger calculations. Exception:\n{ex}");
            return false;
        }

    }

    private void PerimeterPointsDrawGizmosDebug()
    {
        foreach (Vector3 uvWorldCorner in _uvWorldCorners)
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(uvWorldCorner, 0.2f);
        }
    }
}

public class IsInsideTriggerHelper
{
    [Inject]
    protected TrainingManagerSceneService tmSceneService;

    [Inject]
    protected IOrchestrator orchestrator;

    [Inject]
    protected IVehicleService vehicleService;

    private Dictionary<string, SmartTrigger> _sceneTriggers = new Dictionary<string, SmartTrigger>();

    protected Dictionary<string, Plane[]> _sceneTriggerPlanes = new Dictionary<string, Plane[]>(); 

    protected void SetTriggerInitInfo(Context context)
    {
        // Keeps only scene objects that are SmartTriggers; their keys name the planes looked up in
        // IsInsideTrigger.
        _sceneTriggers = context.getSceneObjects.Where(element =>
        {
            return element.Value is SmartTrigger;
        }).ToDictionary(dict => dict.Key, dict => (SmartTrigger)dict.Value);

        foreach (string triggerName in _sceneTriggers.Keys)
        {
            _sceneTriggerPlanes[triggerName] = GetverticalDelimiterPlanes(triggerName);
        }
    }

    private void Abs(ref Vector3 vec)
    {
        // Multiplying by the sign makes each component non-negative, so a negatively scaled
        // collider still gives positive half sizes.
        vec.x *= Mathf.Sign(vec.x);
        vec.y *= Mathf.Sign(vec.y);
        vec.z *= Mathf.Sign(vec.z);
    }

    /// <summary>
    /// Retrieves the four vertical planes of a trigger - four parameters delimiters
    /// </summary>
    /// <param name="triggerName">Trigger's name</param>
    /// <returns>Four vertical planes in an array</returns>
    private Plane[] GetverticalDelimiterPlanes(string triggerName)
    {
        GameObject parentTrigger = _sceneTriggers[triggerName].ParentObject;
        Plane[] triggerPlanes = new Plane[4];

        // Size comes from the trigger's own collider, but centre and orientation come from
        // ParentObject, so a collider centre offset is not applied.
        Vector3 size = _sceneTriggers[triggerName].gameObject.GetComponent<BoxCollider>().size;

        Abs(ref size);

        Vector3 triggerCenter = parentTrigger.transform.position;

        // Half of the size along each axis; a size of 10 by 4 gives points 5 ahead and behind and
        // 2 left and right of the centre.
        Vector3 sizeNorth = parentTrigger.transform.forward * size.z / 2;
        Vector3 sizeEast = parentTrigger.transform.right * size.x / 2;

        Vector3 northPoint = triggerCenter + sizeNorth;
        Vector3 southPoint = triggerCenter - sizeNorth;
        Vector3 eastPoint = triggerCenter + sizeEast;
        Vector3 westPoint = triggerCenter - sizeEast;

        // Each normal faces back toward the centre, so GetSide is true for points between opposite
        // planes.
        triggerPlanes[0] = new Plane(-parentTrigger.transform.forward, northPoint);
        triggerPlanes[1] = new Plane(-parentTrigger.transform.right, eastPoint);
        triggerPlanes[2] = new Plane(parentTrigger.transform.forward, southPoint);
        triggerPlanes[3] = new Plane(parentTrigger.transform.right, westPoint);

        return triggerPlanes;
    }

    private void DrawTriggersRaysAndLines(Vector3 northPoint, Vector3 southPoint, Vector3 eastPoint, Vector3 westPoint, Vector3 dir1, Vector3 dir2)
    {
        Debug.DrawRay(northPoint, dir1, Color.red, 200);
        Debug.DrawRay(eastPoint, dir2, Color.blue, 200);

        Debug.DrawLine(northPoint, southPoint, Color.red);
        Debug.DrawLine(eastPoint, westPoint, Color.blue);
    }
}
