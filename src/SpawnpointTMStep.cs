/*
 * Training manager step that turns the exercise's spawn points into scene objects. Every point is
 * first registered with the spawn point service. Each point is then instantiated from the spawn
 * point prefab, named, placed and rotated from its data, given its compiled scripts and added to
 * TmService as a smart object.
 */
using MojoSharp.SmartObjects;
using TellaDor;
using TellaDor.Services;
using TellaDor.SimulatorModes;
using TrainingManager;
using System;
using Zenject;
using Object = UnityEngine.Object;

public class SpawnpointTMStep : BaseTrainingManagerStep
{
    [Inject] private ISpawnPointService spawnPoints;
    [Inject] private IGameObjectCreationService goCreationService;

    public override int GetOrder()
    {
        return -1;
    }
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
	{
        // Registration runs for all points before any object is created, so the service knows
        // every point before the first prefab instance exists.
        Register(exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise);
        Create(exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise);
    }

    private void Register(TmExercise trainingManagerExercise)
    {
        foreach (TMSpawnPoint spawnPoint in trainingManagerExercise.SpawnPoints)
        {
            spawnPoints.RegisterTrainingManagerSpawnPoint(spawnPoint);
        }
    }

    private void Create(TmExercise trainingManagerExercise)
    {
        foreach (TMSpawnPoint spawnPoint in trainingManagerExercise.SpawnPoints)
        {
            var go = goCreationService.Create(TmService.Prefabs.SpawnPointPrefab);

            go.name = spawnPoint.Name;
            go.transform.position = spawnPoint.Position;
            go.transform.eulerAngles = spawnPoint.Angle;

            SmartObject smartGo = go.GetComponent<SmartObject>();

            LoadScripts(smartGo, spawnPoint.Scripts,null);
            TmService.AddSmartObject(go.GetComponent<SmartObject>());
        }
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }
}
