/*
 * Binds the factory that builds VRUILeapInteractionManager from a prefab, but only when the
 * installer configuration sets Configuration_Uses_LeapMotion to a non-zero number. A missing key,
 * or any exception while reading it, counts as off. In that case nothing is bound, and anything
 * injecting the factory has nothing to resolve.
 */
using UnityEngine;
using Zenject;

public class LeapInteractionSystemInstaller : TellaDor.Services.JALTALORMonoInstaller
{
    public GameObject leapInteractManager;

    public override void InstallBindings()
    {


        bool usesLeapInteraction;

        try
        {
            int aux;
            if (!TellaDor.Services.JALTALORMonoInstaller.Configuration.TryGetValue("Configuration_Uses_LeapMotion", out aux))
            {
                usesLeapInteraction = false;
            }
            else
            {
                usesLeapInteraction = aux != 0;
            }
        }
        catch (System.Exception)
        {
            usesLeapInteraction = false;
        }

        if (!usesLeapInteraction) { return; }

        this.Container.BindFactory<IVRLeapInteractable[], VRUILeapInteractionManager, VRUILeapInteractionManager.VRUILeapInteractionManagerFactory>().FromComponentInNewPrefab(leapInteractManager);

    }




}
