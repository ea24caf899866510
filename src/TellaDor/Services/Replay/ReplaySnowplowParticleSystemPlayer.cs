/*
 * Replays snowplow particle effects on this object's child particle systems. The object is first
 * attached to the matching bone of the replayed vehicle, which may only exist later. InitPlayer
 * either positions the object at once or waits for the scene replay service's graphic vehicle
 * event. Play applies one recorded frame per call, setting emission, material, start lifetime,
 * start alpha and play state on each system in child order, which must match the recorder's order.
 */
using System.IO;
using UnityEngine;
using TellaDor.Services.EnvironmentService;
using TellaDor.Services.Replay.DataTypes;
using Zenject;

namespace TellaDor.Services.Replay {
   public class ReplaySnowplowParticleSystemPlayer : ReplayBasePlayer<ReplayMultipleParticleSystemsData> {
      private int length;
      private ParticleSystem[] particles;

      private ReplayMultipleParticleSystemsData lastStatus;

      private SnowPlowDescriptor snowPlowDescriptor;

      [Inject]
      private ISceneReplayService sceneReplayService;

      public override void InitPlayer() {
         particles = GetComponentsInChildren<ParticleSystem>();
         lastStatus = new ReplayMultipleParticleSystemsData();

         // If the graphic vehicles are not yet available, positioning is deferred to the event.
         // The handler unsubscribes itself so it runs only once.
         if (ObjectUtil.IsNull(sceneReplayService.GraphicVehicles)) {
            sceneReplayService.OnGraphicVehicleReplay += OnGraphicVehicleReplay;
         } else {
            LoadVehicleDescriptor();
         }
      }

      private void OnGraphicVehicleReplay() {
         sceneReplayService.OnGraphicVehicleReplay -= OnGraphicVehicleReplay;

         LoadVehicleDescriptor();
      }

      public override void LoadDefaultData(BinaryReader reader) {
         length = reader.ReadInt16();
      }

      public override void LoadData(BinaryReader reader, int lastIndex) {
         LoadDefaultData(reader);

         for (int timestamp = reader.ReadInt32(); timestamp != -1; timestamp = reader.ReadInt32()) {
            ReplayMultipleParticleSystemsData data = new ReplayMultipleParticleSystemsData(length);
            data.Read(reader);

            RecordData.Add(timestamp, data);
         }

         RecordData.FinishTimeline(lastIndex);
      }

      private void LoadVehicleDescriptor() {
         // Only the first graphic vehicle is used.
         snowPlowDescriptor = sceneReplayService.GraphicVehicles[0].GetComponent<SnowPlowDescriptor>();

         PositioningParticleSystems();
      }

      protected override void DoDestroy() {
         particles = null;
      }

      private void PositioningParticleSystems() {
         foreach (var sPlowObject in snowPlowDescriptor.snowPlowObjects) {
            // The first snowplow object whose particle system object name appears in this object's
            // name wins. This object is reparented to that object's bones with a zero local pose.
            // If nothing matches, it stays where it is.
            if (name.Contains(sPlowObject._particleSystem.particleSystemGO.name)) {
               transform.parent = sPlowObject._bones.transform;
               transform.localPosition = Vector3.zero;
               transform.localRotation = Quaternion.identity;
               break;
            }
         }
      }

      public override void Play(int index) {
         ReplayMultipleParticleSystemsData data = RecordData.Get(index);

         // Comparing with the last applied frame skips repeated frames, so a held frame costs no
         // work.
         if (data.Equals(lastStatus)) {
            return;
         }

         lastStatus = data;

         for (int i = 0; i < length; i++) {
            // The module value writes through to the particle system, so the assignments below
            // take effect without reassigning the module.
            var emission = particles[i].emission;

            if (emission.enabled != data.ReplayParticleSystemsData[i].EmissionEnabled) {
               emission.enabled = data.ReplayParticleSystemsData[i].EmissionEnabled;
            }

            Renderer particleRenderer = particles[i].GetComponent<Renderer>();
            if (particleRenderer.sharedMaterial.name != data.ReplayParticleSystemsData[i].MaterialName) {
               ChangeMaterial(particles[i], data.ReplayParticleSystemsData[i].MaterialName, particleRenderer);
            }

            var main = particles[i].main;
            main.startLifetimeMultiplier = data.ReplayParticleSystemsData[i].StartLifeTime;

            var color = main.startColor.color;
            // Only alpha is replayed: a start color of (1, 1, 1, 1) with recorded alpha 0.4
            // becomes (1, 1, 1, 0.4).
            color = new Color(color.r, color.g, color.b, data.ReplayParticleSystemsData[i].StartColor);
            main.startColor = color;

            //Non loop particle systems player
            if (data.ReplayParticleSystemsData[i].IsEmitting) {
               particles[i].Play();
            } else {
               particles[i].Stop();
            }
         }
      }

      /// <summary>
      /// Looks up the material by name, first in the configuration's default and then in its list.
      /// If there is no configuration or no name matches, the renderer keeps its current material.
      /// </summary>
      private void ChangeMaterial(ParticleSystem particleSystem, string materialName, Renderer renderer) {
         var envConfig = particleSystem.GetComponent<ParticleSystemEnvironmentConfiguration>();

         if (ObjectUtil.IsNotNull(envConfig)) {
            if (envConfig.defaultMaterial.name.Equals(materialName)) {
               renderer.sharedMaterial = envConfig.defaultMaterial;
               return;
            }

            for (int i = 0; i < envConfig.particleSystemMaterialConfigurations.Length; i++) {
               if (envConfig.particleSystemMaterialConfigurations[i].material.name.Equals(materialName)) {
                  renderer.sharedMaterial = envConfig.particleSystemMaterialConfigurations[i].material;
                  return;
               }
            }
         }
      }
   }
}
