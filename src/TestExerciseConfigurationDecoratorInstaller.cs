/*
 * A Zenject installer whose InstallBindings adds no bindings, holding an inspector-set exercise
 * template field.
 */
using UnityEngine;
using Zenject;

public class TestExerciseConfigurationDecoratorInstaller : MonoInstaller
{
    private TellaDor.IExerciseConfiguration exerciseConf;
    [SerializeField] private TellaDor.ExerciseTemplate template;

    public override void InstallBindings()
	{
    }
}
