/*
 * Holds the renderer, minimap icon, dust particles, dip light and animator for a traffic vehicle,
 * most of them paired with a pivot transform. ValidateDescriptor reports the first missing
 * required reference through ValidateMsg. OnDestroy frees the renderer's per-object material
 * copies.
 */
using UnityEngine;

/// <summary>
/// Contains all the graphics elements about a traffic car
/// </summary>
public class JALTALORTrafficVehicleGraphicsDescriptor : BaseDescriptor
{
    [SerializeField] Renderer _chasisRenderer;

    [SerializeField] GameObject _minimapIcon;

    [SerializeField] Transform _minimapIconPivot;

    [SerializeField] ParticleSystem _dustParticleSystems;

    [SerializeField] Transform _dustParticleSystemPivot;

    [SerializeField] Transform _dipLight;

    [SerializeField] Transform _dipLightPivot;

    [SerializeField] Animator _animator;

    MaterialPropertyBlock _materialPropertyBlock;

    /// <summary>
    /// Clone of the dipLight instance created at start;
    /// </summary>
    public GameObject DipLightClone { get; protected internal set; }

    /// <summary>
    /// Checks run in order, and the first missing pair returns false with its message. A missing
    /// animator only sets ValidateMsg and still falls through to the base check.
    /// </summary>
    public override bool ValidateDescriptor()
    {
        if(ObjectUtil.IsNull(ChasisRenderer)) { ValidateMsg= "There is no ChasisRenderer attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill" ; return false; }
        if(ObjectUtil.IsNull(MinimapIconPivot) || ObjectUtil.IsNull(MinimapIcon)) { ValidateMsg = "There is no MinimapIcon attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill" ; return false; }
        if(ObjectUtil.IsNull(DustParticleSystemPivot) || ObjectUtil.IsNull(DustParticleSystem)) { ValidateMsg = "There is no DustParticleSystem attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill" ; return false; }
        if(ObjectUtil.IsNull(DipLightPivot) || ObjectUtil.IsNull(DipLight)) { ValidateMsg = "There is no DipLight attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill" ; return false; }
        if (ObjectUtil.IsNull(VehicleAnimator)) { ValidateMsg = "There is no DipLight attached to JALTALORTrafficVehicleGraphicsDescriptor. Please fill"; }

        return base.ValidateDescriptor();
    }

    public GameObject MinimapIcon { get => _minimapIcon; set => _minimapIcon = value; }
    public Renderer ChasisRenderer { get => _chasisRenderer; set => _chasisRenderer = value; }
    public Transform DipLight { get => _dipLight; set => _dipLight = value; }
    public ParticleSystem DustParticleSystem { get => _dustParticleSystems; set => _dustParticleSystems = value; }
    
    /// <summary>
    /// Clone of the DustParticleSystems instance created at start;
    /// </summary>
    public ParticleSystem DustParticleClone { get; protected internal set; }
    public Animator VehicleAnimator { get => _animator; set => _animator = value; }
    public Transform MinimapIconPivot { get => _minimapIconPivot; set => _minimapIconPivot = value; }
    public Transform DustParticleSystemPivot { get => _dustParticleSystemPivot; set => _dustParticleSystemPivot = value; }
    public Transform DipLightPivot { get => _dipLightPivot; set => _dipLightPivot = value; }

    /// <summary>
    /// Renderer.materials returns per-renderer material instances, and each is destroyed here along
    /// with the vehicle.
    /// </summary>
    void OnDestroy()
    {
        var materialInstance = ChasisRenderer.materials;
        for (int i = 0; i < materialInstance.Length; i++)
        {
            UnityEngine.Object.Destroy(materialInstance[i]);
        }
    }
}
