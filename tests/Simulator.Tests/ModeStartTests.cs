using System;
using System.Collections.Generic;
using System.Linq;
using TellaDor.Services;
using TellaDor.Services.WorkFlow;
using TellaDor.SimulatorModes;
using UnityEngine;
using Xunit;
using Zenject;

namespace Simulator.Tests
{
    /// <summary>
    /// The player's start with the product model of another mode on its command line (-Configuration_ProductModel): the
    /// instructor station and the training-manager editor ready their own global services in their own order and reach
    /// the point where their flow stops or waits.
    /// </summary>
    public class ModeStartTests : IDisposable
    {

        public void Dispose()
        {
            NewWorld();
            PlayerWorld.StartedWith(null);
        }

        private static void NewWorld()
        {
            if (ProjectContext.HasInstance)
            {
                UnityEngine.Object.DestroyImmediate(ProjectContext.Instance.gameObject);
            }
            PlayerWorld.DestroyRoots();

            FrameLoop.Reset();
        }

        /// <summary>
        /// The player's start as "player -Configuration_ProductModel model"; frames until the orchestrator has readied the
        /// global services, which must have come up in the given order.
        /// </summary>
        private static DiContainer StartWithProductModel(string model, List<Type> order)
        {
            NewWorld();
            PlayerWorld.StartedWith("-Configuration_ProductModel", model);
            Player.Program.Start(Player.Program.FindDataPath());
            DiContainer global = ProjectContext.Instance.Container;

            List<Type> ready = new List<Type>();
            foreach (IGlobalService service in global.Resolve<List<IGlobalService>>())
            {
                Type role = service.GetType().GetInterfaces().FirstOrDefault(order.Contains);
                service.OnServiceReady += s => { if (role != null && !ready.Contains(role)) ready.Add(role); };
            }

            Assert.True(FrameLoop.RunUntil(() => global.Resolve<GlobalOrchestratorFromList>().AreServiceInitialized, 600));
            Assert.Equal(order, ready);
            return global;
        }

        [Fact]
        public void InstructorStartReadiesTheNetworkOrderThenTheLicenceCheckRefuses()
        {
            DiContainer global = StartWithProductModel("PI", ServicesInitializationList.GlobalNetworkInitializationOrder);
            Assert.True(global.Resolve<ISimulatorModes>().IsInstructorMode());
            Assert.IsType<TellaDor.Services.HardwareService.PIHardwareService>(global.Resolve<TellaDor.Services.HardwareService.IHardwareService>());

            Assert.True(FrameLoop.RunUntil(() => PlayerWorld.SimulatorFsm().ActiveStateName == "Error", 600));
            Assert.Equal("Check Simulator", PlayerWorld.SimulatorFsm().Fsm.PreviousActiveState.Name);
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<COM_Popup>(), p => p.gameObject.activeInHierarchy);
        }

        [Fact]
        public void TrainingManagerStartReadiesTheEditorOrderThenStaysAtTheLicenceCheck()
        {
            DiContainer global = StartWithProductModel("TM", ServicesInitializationList.GlobalTrainingManagerInitializationOrder);
            Assert.True(global.Resolve<ISimulatorModes>().IsTrainingManagerMode());
            Assert.Equal("TMGUIManager(Clone)", ((Component)global.Resolve<IGUIService>()).gameObject.name);

            // The licence check stays in force: this mode does not start the licence service, so the check never lets the
            // flow on to the editor's menu.
            FrameLoop.Run(300);
            Assert.Equal("Check Simulator", PlayerWorld.SimulatorFsm().ActiveStateName);
            Assert.Equal(WorkflowStatus.Start, global.Resolve<IWorkflowService>().CurrentFlowStatus);
            // The editor's dialog is made and closed until something shows it.
            Assert.False(global.Resolve<TMRuntimeDialog>().gameObject.activeSelf);
        }
    }
}
