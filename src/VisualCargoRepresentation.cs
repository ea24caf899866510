/*
 * Plays the vehicle's cargo animation at a position set by the fill ratio of the cargo container
 * on this object.
 */
using System.Linq;
using UnityEngine;
using Zenject;
using VehicleDynamics;
using TellaDor.Services;


public class VisualCargoRepresentation : MonoBehaviour
{
	public bool invertAnimation;

	public SandCargoDescriptor.VisualContainerType Container;

	private IVehicleService vehicleService;

	private Animator cargoAnimator;

	private VehicleCargoContainer sandContainer;

	private Renderer animationMesh;

	private bool initialized;

	[SerializeField]
	private AnimationTween animationTween;

	[Inject]
	private void Initialize(IVehicleService vehicleService, IDeformableTerrainsOperationsService deformableMeshesOperationsService)
	{
		this.vehicleService = vehicleService;
		this.vehicleService.SubscribeVehicleReady(delegate
		{
			sandContainer = GetComponent<VehicleCargoContainer>();
			// Takes the first descriptor whose ContainerType equals Container. First throws when
			// none matches, and the ready callback then stops before initialized is set.
			cargoAnimator = vehicleService.MainVehicle.GetComponentsInVehicle<SandCargoDescriptor>().First((SandCargoDescriptor item) => item.ContainerType == Container).SandAnimator;
			animationMesh = cargoAnimator.GetComponentInChildren<Renderer>();
			animationTween.Setup(cargoAnimator,"Cargo");
			cargoAnimator.enabled = true;
			initialized = true;
			enabled = true;
		});
	}

	private void Update()
	{
		if (!initialized)
		{
			return;
		}
		float cargoRatio = sandContainer.GetCargoRatio;
		// Inverted mode uses one minus the ratio, so 0.3 drives the tween to 0.7.
		float t = invertAnimation ? (1f - cargoRatio) : cargoRatio;
		animationTween.PlayAnimationTween(t);
	}

	private void OnEnable()
	{
		// OnEnable can run before the vehicle is ready, while the animator and mesh are still
		// unset, hence this guard. After setup, the mesh object is shown and hidden together with
		// this component.
		if (!initialized)
		{
			return;
		}
		cargoAnimator.enabled = true;
		animationMesh.gameObject.SetActive(true);
	}

	private void OnDisable()
	{
		if (!initialized)
		{
			return;
		}
		cargoAnimator.enabled = false;
		animationMesh.gameObject.SetActive(false);
	}

}
