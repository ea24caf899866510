/*
 * Explosion plays a timed sequence on top of ArmyExplosionEvent: blast and smoke effects, a swap
 * to the damaged vehicle mesh, then lingering vehicle smoke. Restart parks every piece at
 * unusedPosition so the event can run again.
 */
using System.Collections;
using UnityEngine;


public class IEDVehicleExplosion : ArmyExplosionEvent
{
    [SerializeField] GameObject damagedVehicle;
    [SerializeField]  protected ParticleSystem explosionSmokeParticles;
    [SerializeField] ParticleSystem vehicleSmokeParticles;

    private float meshSwitchDelay = 0.5f;
    private float vehicleSmokeDelay = 3f;

    public override void Init()
    {
        base.Init();
        // The vehicle smoke waits until the explosion smoke has run its full configured duration.
        vehicleSmokeDelay = explosionSmokeParticles.main.duration;
    }

    public override void Restart()
    {
        base.Restart();

        damagedVehicle.transform.position = unusedPosition;

        vehicleSmokeParticles.Stop(true, ParticleSystemStopBehavior.StopEmittingAndClear);
        vehicleSmokeParticles.transform.position = unusedPosition;

        explosionSmokeParticles.Stop();
        explosionSmokeParticles.transform.position = unusedPosition;
    }

    protected override void Explosion()
    {
        explosionParticles.transform.localPosition = Vector3.zero;
        explosionParticles.Play();
        explosionAudio.Play();

        explosionSmokeParticles.transform.localPosition = Vector3.zero;
        explosionSmokeParticles.Play();

        explosionHappening = true;

        StartCoroutine(ShowBrokenVehicle());
    }

    /// <summary>
    /// Example: with explosionForceTime 2 and a smoke duration of 5, the mesh swaps at 0.5 s and
    /// the blast stops at 2 s. The vehicle smoke starts at 5 s, since each wait subtracts the time
    /// already spent.
    /// </summary>
    IEnumerator ShowBrokenVehicle()
    {
        yield return new WaitForSeconds(meshSwitchDelay);

        damagedVehicle.transform.localPosition = Vector3.zero;
        goBeforeExplosion.transform.position = unusedPosition;

        WaitForSeconds waitTime = new WaitForSeconds(explosionForceTime- meshSwitchDelay);

        yield return waitTime;

        explosionHappening = false;
        explosionParticles.Stop();

        waitTime = new WaitForSeconds(vehicleSmokeDelay - explosionForceTime);

        yield return waitTime;

        vehicleSmokeParticles.transform.localPosition = Vector3.zero;
        vehicleSmokeParticles.Play();
    }
}
