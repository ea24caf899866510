/*
 * Sets a cargo animation's position every frame from the fill ratio of an assigned unload zone
 * container.
 */
using UnityEngine;


public class SceneryVisualCargoRepresentation : MonoBehaviour
{
	public bool invertAnimation;

	[SerializeField]
	private Animator cargoAnimator;

	[SerializeField]
	private UnloadZoneContainer sandContainer;

	[SerializeField]
	private Renderer animationMesh;

	private bool initialized;

	[SerializeField]
	private AnimationTween animationTween;

	private void Start()
	{
		animationTween.Setup(cargoAnimator, "Cargo");
		cargoAnimator.enabled = true;
		initialized = true;
		enabled = true;
	}

	private void Update()
	{
		if (!initialized)
		{
			return;
		}
		float cargoRatio = sandContainer.GetCargoRatio;
		// Inverted mode runs the animation backwards, so a ratio of 0.25 gives 0.75.
		float t = invertAnimation ? (1f - cargoRatio) : cargoRatio;
		animationTween.PlayAnimationTween(t);
	}

	private void OnEnable()
	{
		// OnEnable runs before Start, so these handlers do nothing until setup finishes. After
		// that they show or hide the animator and mesh together with this component.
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
