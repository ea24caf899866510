/*
 * Training manager step that places the user vehicle when the scene initializes. The first spawn
 * point flagged InitialSpawnPoint is sent to the vehicle spawner, with its Euler angles converted
 * to a rotation. If no point is flagged and the context variable ExerciseType is true, an error is
 * logged and the scene's default spawn point is used instead.
 */
using TellaDor;
using TellaDor.Services;
using TrainingManager;
using UnityEngine;
using Zenject;

public class SpawnTMStep : BaseTrainingManagerStep
{
	[Inject] private IVehicleSpawnerService vehicleSpawner;
	[Inject] private ISpawnPointService spawnpointService;
	[Inject] private IContextService contextService;

	public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
	{
		SpawnVehicle(exerciseConfiguration);
	}

	public override void Update()
	{
	}

	public override void FinalizeInScene()
	{
	}

	private void SpawnVehicle(IExerciseConfiguration exerciseConfiguration)
	{
		// Request the spawner to spawn the user vehicle
		foreach (TMSpawnPoint spawnPoint in exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise
			         .SpawnPoints)
		{
			if (spawnPoint.InitialSpawnPoint)
			{
				vehicleSpawner.RequestSpawnAt(spawnPoint.Position, Quaternion.Euler(spawnPoint.Angle));
				return;
			}
		}

		// When ExerciseType is false and no initial point exists, no vehicle is requested at all.
		if (contextService.GetVariableValue<bool>("ExerciseType"))
		{
			Debug.LogError("Initial spawn point not found. Spawning vehicle to default spawn point.");
			SpawnVehicleToDefault();
		}
	}

	private void SpawnVehicleToDefault()
	{
		SpawnPointDescriptor defaultSP = spawnpointService.GetSpawnPointDefault();
		vehicleSpawner.RequestSpawnAt(defaultSP.transform.position, defaultSP.transform.rotation);
	}
}
