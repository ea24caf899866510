using UnityEngine;

/// <summary>
/// An army road event (a suspicious vehicle, a dead animal) that the traffic service places ahead
/// of the user and that blows up when the user vehicle enters its trigger: each kind plays its own
/// explosion, and while explosionHappening is set the blast pushes the rigidbodies within its
/// radius away. Restart hides what the explosion showed at the unused-assets position and puts the
/// object back as it was before, so that the event can be placed again.
/// </summary>
public abstract class ArmyExplosionEvent : MonoBehaviour
{
    /// <summary>
    /// The intact object, shown until the explosion.
    /// </summary>
    [SerializeField] protected GameObject goBeforeExplosion;
    [SerializeField] protected ParticleSystem explosionParticles;
    [SerializeField] protected AudioSource explosionAudio;

    [Tooltip("Seconds the blast pushes what is around it")]
    [SerializeField] protected float explosionForceTime = 1f;
    [SerializeField] protected float explosionForce = 20000f;
    [SerializeField] protected float explosionRadius = 10f;

    /// <summary>
    /// Where hidden pieces are parked, out of sight: by default where the scenery parks its unused
    /// assets.
    /// </summary>
    [SerializeField] protected Vector3 unusedPosition = new Vector3(5000, 5000, 5000);

    /// <summary>
    /// True while the blast pushes; the kinds set and clear it along their explosion.
    /// </summary>
    protected bool explosionHappening;

    private bool _exploded;

    private void Start()
    {
        Init();
    }

    public virtual void Init()
    {
        _exploded = false;
        explosionHappening = false;
    }

    public virtual void Restart()
    {
        StopAllCoroutines();
        _exploded = false;
        explosionHappening = false;

        explosionParticles.Stop();
        explosionParticles.transform.position = unusedPosition;
        explosionAudio.Stop();

        goBeforeExplosion.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Plays this kind's explosion; called once, when the user vehicle reaches the event.
    /// </summary>
    protected abstract void Explosion();

    private void OnTriggerEnter(Collider other)
    {
        if (_exploded || other.gameObject.layer != LayerMask.NameToLayer("P_UserVehicle"))
            return;
        _exploded = true;
        Explosion();
    }

    private void FixedUpdate()
    {
        if (!explosionHappening)
            return;

        foreach (Collider collider in Physics.OverlapSphere(transform.position, explosionRadius))
        {
            Rigidbody body = collider.attachedRigidbody;
            if (body != null)
            {
                body.AddExplosionForce(explosionForce, transform.position, explosionRadius);
            }
        }
    }
}
