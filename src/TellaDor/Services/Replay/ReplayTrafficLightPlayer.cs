/*
 * Replays recorded traffic-light states onto the scene's LogicTrafficLight objects. InitPlayer
 * indexes every light by its _id. LoadData reads a short entry count, then frame-numbered blocks
 * of that many light entries until a -1 frame marker, and closes the timeline at lastIndex. Play
 * applies the requested frame's entries to the lights whose ids match.
 */
using System.IO;
using TellaDor.Services.Replay.DataTypes;
using Zenject;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TellaDor.Services.Replay
{
	public class ReplayTrafficLightPlayer : ReplayBasePlayer<ReplayMultipleTrafficLightData>
	{
		private int length;
		[Inject] private ISceneReplayService _replayService;

		private List<LogicTrafficLight> allTrafficLights=new List<LogicTrafficLight>();
		private Dictionary<int,LogicTrafficLight> lightsDict = new Dictionary<int, LogicTrafficLight>();

		public override void InitPlayer()
		{
			lightsDict.Clear();
			allTrafficLights = FindObjectsOfType<LogicTrafficLight>().ToList();
			foreach (LogicTrafficLight lt in allTrafficLights)
			{
				// Dictionary.Add throws if two lights in the scene share an _id.
				lightsDict.Add(lt._id,lt);
			}
		}

		public override void LoadDefaultData(BinaryReader reader)
		{
			length = reader.ReadInt16();
		}

		public override void LoadData(BinaryReader reader, int lastIndex)
		{
			LoadDefaultData(reader);
			for (int frame = reader.ReadInt32(); frame != -1; frame = reader.ReadInt32())
			{
				ReplayMultipleTrafficLightData data = new ReplayMultipleTrafficLightData(length);
				data.Read(reader);
				RecordData.Add(frame, data);
			}
			RecordData.FinishTimeline(lastIndex);
		}

		public override void Play(int index)
		{
			foreach (var light in RecordData.Get(index).Lights)
			{
				// Entries with no matching light in this scene are skipped. Only lights whose
				// green light lies within 100 units of the first graphic vehicle are updated.
				if (lightsDict.ContainsKey(light.TrafficLightId) && Vector3.Distance(_replayService.GraphicVehicles[0].transform.position, lightsDict[light.TrafficLightId].greenLight.transform.position) < 100)
				{
					lightsDict[light.TrafficLightId].SetTrafficLightOn(light.LightType,light.CurrentTime,light.RotX);
				}
			}
		}

		protected override void DoDestroy()
		{
			allTrafficLights.Clear();
			allTrafficLights = null;
			lightsDict.Clear();
			lightsDict = null;
		}
	}
}
