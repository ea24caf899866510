using System;
using System.Collections.Generic;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Audio;
using TellaDor.Services.Bus;
using TellaDor.Services.WorkFlow;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    public class ServiceJobsTests
    {
        /// <summary>
        /// The project container as the player fills it: its ProjectContext prefab with the global installers in order.
        /// </summary>
        private static DiContainer ProjectContainer()
        {
            FrameLoop.Reset();
            Application.dataPath = Player.Program.FindDataPath();
            Application.isEditor = true;
            Player.Prefabs.Register();
            return ProjectContext.Instance.Container;
        }

        /// <summary>
        /// A scene container under the project one with a short global order, as GlobalServicesInstaller binds it.
        /// </summary>
        private static GlobalOrchestratorFromList Orchestrator(DiContainer project, params Type[] order)
        {
            DiContainer scene = project.CreateSubContainer();
            scene.BindInstance(new List<Type>(order)).WithId("globalInitializationOrder").WhenInjectedInto<GlobalOrchestratorFromList>();
            scene.Bind<GlobalOrchestratorFromList>().AsSingle();
            scene.Resolve<FsmFactory>().CreateAndInjectSimulatorFsm();
            return scene.Resolve<GlobalOrchestratorFromList>();
        }

        [Fact]
        public void ProjectInstallersBindEveryGlobalServiceOfTheOrderWithItsDependencies()
        {
            DiContainer container = ProjectContainer();

            foreach (Type service in ServicesInitializationList.GlobalInitializationOrder)
            {
                Assert.True(container.TryResolve(service) != null, service.Name + " is not bound");
            }
            IGlobalAudioService audio = container.Resolve<IGlobalAudioService>();
            audio.GlobalInitialization();
            Assert.Equal("Common_Bank", audio.CurrentAudioBank());
        }

        [Fact]
        public void OrchestratorStartsTheServicesInOrderAndStopsAtAMissingOne()
        {
            DiContainer project = ProjectContainer();
            GlobalOrchestratorFromList orchestrator = Orchestrator(project,
                typeof(IWorkflowService), typeof(IContextService), typeof(ITrafficService), typeof(ILocalizationService));
            List<string> started = new List<string>();
            List<string> failed = new List<string>();
            orchestrator.OnLoadProgress += (name, progress) => started.Add(name);
            orchestrator.OnLoadFailed += (group, code, reason) => failed.Add(group + "/" + code);

            orchestrator.Initialize();

            Assert.Equal(new[] { "", typeof(WorkflowService).ToString() }, started);
            Assert.Equal(new[] { "30/5" }, failed);
            Assert.True(project.Resolve<IContextService>().IsServiceReady);
            Assert.False(project.Resolve<ILocalizationService>().IsServiceReady);
            Assert.False(orchestrator.AreServiceInitialized);
        }

        [Fact]
        public void OrchestratorCompletesWhenEveryServiceIsReady()
        {
            DiContainer project = ProjectContainer();
            GlobalOrchestratorFromList orchestrator = Orchestrator(project, typeof(IWorkflowService), typeof(ILocalizationService));
            bool completed = false;
            orchestrator.OnInitializationComplete += () => completed = true;

            orchestrator.Initialize();

            Assert.True(completed);
            Assert.True(orchestrator.AreServiceInitialized);
        }

        [Fact]
        public void LocalizationGivesTheTextOfTheConfiguredLanguage()
        {
            ILocalizationService localization = ProjectContainer().Resolve<ILocalizationService>();
            localization.GlobalInitialization();

            Assert.Equal("Código de error", localization.Get("ERROR_CODE"));
            Assert.Equal("no_such_key", localization.Get("no_such_key"));
        }

        [Fact]
        public void DataBusSubscriberReadsWhatAWriterWrote()
        {
            DiContainer scene = ProjectContainer().CreateSubContainer();
            DataBusInstaller installer = new GameObject("SceneContext").AddComponent<DataBusInstaller>();
            installer.dataBusService = Player.SceneBuilder.Prefab("DataBusService", "LiveDataBusService");
            scene.Inject(installer);
            installer.InstallBindings();
            IDataBusService bus = scene.Resolve<IDataBusService>();
            bus.InitializeInScene(null);
            List<object> received = new List<object>();
            bus.SubscribeOnChangeValue(DataBusKey.TimeSession, data => received.Add(data.Value));

            IContextService context = scene.Resolve<IContextService>();
            context.ValidateParameters(new Dictionary<string, string> { { "SESSION_TIME", "0" } });
            ExerciseTimeManager time = scene.InstantiateComponentOnNewGameObject<ExerciseTimeManager>();
            time.InitializeExercise();
            FrameLoop.Step();
            IBusWriter writer = TimeWriter.Create(bus, time);
            writer.Write();

            Assert.Equal(time.GetCurrentTime(), Assert.Single(received));
            Assert.True((float)bus.Read(DataBusKey.TimeSession).Value > 0f);
        }

        [Fact]
        public void GlobalAudioPlaysAnEventUntilItIsStopped()
        {
            IGlobalAudioService audio = ProjectContainer().Resolve<IGlobalAudioService>();
            audio.GlobalInitialization();
            List<string> ended = new List<string>();
            PlayingAudioId stopped = audio.PlayEventWithCallback("Play_Horn", null, (cookie, type, info) => ended.Add("horn"));
            audio.PlayEventWithCallback("Play_Engine", null, (cookie, type, info) => ended.Add("engine:" + type));

            audio.StopEvent(stopped);
            FrameLoop.Step();

            Assert.NotNull(stopped);
            Assert.Equal(new[] { "engine:" + AkCallbackType.AK_EndOfEvent }, ended);
        }
    }
}
