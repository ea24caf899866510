/*
 * Plays a collision sound for one piece of furniture by setting the switch for its serialized
 * material and starting the Collision event on this GameObject. InitManager fills the shared
 * material map and counts instances, and FinalizeManager counts them down. In one-shot mode, a
 * handle that is still held blocks new sounds until a half-second coroutine stops it.
 */
using TellaDor.Services.Audio.Managers;
using TellaDor.Services.Audio;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using static TellaDor.Services.Audio.AudioConstants;

/// <summary>
/// The material map is static and shared; every instance's InitManager writes the same keys.
/// </summary>
public class FurnitureAudioManager : BaseAudioManager
{
    static Dictionary<CollisionMaterial, AudioGroupID> matToAudio = new Dictionary<CollisionMaterial, AudioGroupID>();
    static int instanceCount;

    [SerializeField]
    private CollisionMaterial mat;
    [SerializeField]
    private bool onlyOneShot;
    private PlayingAudioId collisionSound;

    protected override void InitManager()
    {
        // After the last instance finalizes, the map is null, so the next initialised instance
        // creates it again.
        if (matToAudio == null)
        {
            matToAudio = new Dictionary<CollisionMaterial, AudioGroupID>();
        }
        instanceCount++;
        matToAudio[CollisionMaterial.Box] = AudioConstants.Switch.Collision_Material_Box;
        matToAudio[CollisionMaterial.Can] = AudioConstants.Switch.Collision_Material_Can;
        matToAudio[CollisionMaterial.Concrete] = AudioConstants.Switch.Collision_Material_Concrete;
        matToAudio[CollisionMaterial.Container] = AudioConstants.Switch.Collision_Material_Container;
        matToAudio[CollisionMaterial.Shelving] = AudioConstants.Switch.Collision_Material_Shelving;
    }

    void OnCollisionEnter(Collision col)
    {
        // Boxes and cans ignore light contacts: an impulse magnitude below 0.5 makes no sound.
        // Every other material sounds on any contact.
        if(mat == CollisionMaterial.Box || mat == CollisionMaterial.Can)
        {
            if (col.impulse.magnitude < 0.5f)
            {
                return;
            }
        }
        // Only the five materials filled in InitManager have entries. Any other material value
        // makes this lookup throw KeyNotFoundException.
        SetSwitch(matToAudio[mat], gameObject);

        if(onlyOneShot)
        {
            // A held handle means the previous sound is still in its cool-down, so this contact is
            // dropped.
            if (ObjectUtil.IsNull(collisionSound))
            {
                collisionSound = PlayEvent(Event.Collision, gameObject);
                StartCoroutine(Co_CoolDown());
            }
        }
        else
        {
            collisionSound = PlayEvent(Event.Collision, gameObject);
        }
    }

    /// <summary>
    /// The static map is released once the last instance is finalized.
    /// </summary>
    protected override void FinalizeManager()
    {
        StopEvent(ref collisionSound);
        instanceCount--;
        if (instanceCount <= 0)
        {
            instanceCount = 0;
            matToAudio.Clear();
            matToAudio = null;
        }
    }

    IEnumerator Co_CoolDown()
    {
        yield return new WaitForSeconds(0.5f);
        StopEvent(ref collisionSound);
    }
}
