/*
 * Casts a ray each frame from a VR fingertip to drive button interaction. An interactable on the
 * hit object or its parents is hovered, or clicked when the hit lies within clickDist, and a line
 * renderer shows the ray. Construct runs on injection: it takes the interactables and the finger
 * reference, sizes the line and subscribes to the orchestrator. FinalizeInExercise clears the flag
 * that Update checks, which stops raycasting for good. A miss resets every interactable to normal.
 */
using System.Linq;
using UnityEngine;
using Zenject;
using TellaDor.Services.VR;
using TellaDor.Services;

public class VRUILeapInteractionManager : MonoBehaviour, IFinalizeInExercise
{
    [Inject]
    ISceneVRService _sceneVrService;
    [Inject]
    IGlobalVRService _globalVrService;
    [Inject]
    private IOrchestrator _orchestrator;

    [SerializeField]
    private LayerMask layerMask;
    [SerializeField]
    private float clickDist = 2f, hoverDist = 4f, rayThickness = .003f;
    [SerializeField]
    private LineRenderer lr;

    /// <summary>
    /// SetPositions is called before these points are refreshed, so the line shows the previous
    /// frame's points.
    /// </summary>
    private Vector3[] lrPoints = new Vector3[2];

    Transform indexReference;
    /// <summary>
    /// Added to x and y for the white debug ray only, so the two debug rays are drawn apart; the
    /// real raycast uses the unshifted position.
    /// </summary>
    private const float hoverRefDelta = .002f;

    [Zenject.Inject]
    void Construct(IVRLeapInteractable[] hcoms)
    {
        _hcoms = hcoms;

        // When this fails, indexReference stays null and Update skips the raycast.
        if (_globalVrService.IsVR() && _sceneVrService.FingerIndexRef!=null)
        {
            indexReference = _sceneVrService.FingerIndexRef?.transform;

        }
        else
        {
            Debug.LogError("Check if the application is actually in VR mode, that there are no VRerrors in the console and that the finger index reference in the LeapRig descriptor is OK");
        }

        lr.startWidth = rayThickness;
        lr.endWidth = rayThickness;

        SubscribeToFlow(_orchestrator);

        _checkInteractivePanel = true;
    }

    IVRLeapInteractable lastVRButton;
    private IVRLeapInteractable[] _hcoms;

    VRUIPanel panel;

    bool _checkInteractivePanel;

    // Update is called once per frame
    void Update()
    {
        if (_checkInteractivePanel && indexReference != null)
        {

            Raycat3DObjects();
        }
    }

    void Raycat3DObjects()
    {
        RaycastHit hit;
        Vector3 indexPosHoverDelta = indexReference.position;
        indexPosHoverDelta.x += hoverRefDelta;
        indexPosHoverDelta.y += hoverRefDelta;
        Debug.DrawRay(indexReference.position, indexReference.TransformDirection(Vector3.forward) * clickDist, Color.green);
        Debug.DrawRay(indexPosHoverDelta, indexReference.TransformDirection(Vector3.forward) * hoverDist, Color.white);
        lr.SetPositions(lrPoints);
        if (Physics.Raycast(indexReference.position, indexReference.TransformDirection(Vector3.forward), out hit, hoverDist, layerMask))
        {
            // A panel is recognized by a VRUIPanel on the hit collider's parent.
            panel = hit.collider.transform.parent.GetComponent<VRUIPanel>();

            bool isPanel = panel != null;

            //Determinam si tenim una nova vrButton i per tant deshabilitam l'anterior
            if (lastVRButton != null)
            {
                // The previous button returns to normal when the hit is on a panel or on a
                // different interactable, so only the current one stays tracked.
                if (panel != null || hit.collider.transform.GetComponentInParent<IVRLeapInteractable>() != lastVRButton)
                {
                    lastVRButton.OnNormal();
                    lastVRButton = null;
                }
            }
            lastVRButton = hit.collider.transform.GetComponentInParent<IVRLeapInteractable>();

            try
            {
                bool drawRay = lastVRButton != null | isPanel;

                lr.enabled = drawRay;
                if (drawRay)
                {
                    lrPoints[0] = indexReference.position;
                    lrPoints[1] = indexReference.position + indexReference.TransformDirection(Vector3.forward) * hit.distance;
                }
                if (lastVRButton != null)
                {
                    // OnClick runs only while the button does not already report CLICKED. With the
                    // defaults, a hit at 1.5 clicks, a hit at 3 hovers, and beyond 4 the ray
                    // misses.
                    if (hit.distance <= clickDist)
                    {
                        if (lastVRButton.CurrentStatus() != Status.CLICKED)
                        {
                            lastVRButton.OnClick();
                        }
                    }
                    else if (lastVRButton.CurrentStatus() != Status.HOVER && !isPanel)
                    {
                        lastVRButton.OnHover();
                    }
                }
                
            }
            catch (System.Exception e)
            {
                //En caso de que salte alguna excepcion se muestra por pantalla
                Debug.LogError(e.Message);
            }
        }
        else
        {
            // A miss resets every interactable, and lastVRButton keeps its old reference.
            lr.enabled = false;
            //Ponemos a normal todos los hover
            _hcoms.ToList().ForEach(com =>
            {
                com.OnNormal();
            });
        }
    }

    public void SubscribeToFlow(IOrchestrator orchestrator)
    {
        orchestrator.SubscribeFinalizeInExercise(this);
    }

    public void FinalizeInExercise()
    {
        _checkInteractivePanel = false;
    }

    /// <summary>
    /// The Zenject factory that LeapInteractionSystemInstaller binds; its argument is the
    /// interactable array that Construct receives.
    /// </summary>
    public class VRUILeapInteractionManagerFactory : Zenject.Factory<IVRLeapInteractable[], VRUILeapInteractionManager>
    {
        
    }
}
