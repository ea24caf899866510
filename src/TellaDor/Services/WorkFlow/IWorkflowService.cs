/*
 * Declares the application workflow stages, from start through login, menu, simulation and results
 * to end, and a service that sets the stage and raises one event per stage.
 */
using System;

namespace TellaDor.Services.WorkFlow
{
    public enum WorkflowStatus
    {
        Start,
        Login,
        Menu,
        LoadSimulation,
        Simulation,
        ExitSimulation,
        Results,
        End                            
    }


    public interface IWorkflowService:IGlobalService
    {
        WorkflowStatus CurrentFlowStatus { get; }
        void SetFlowStatus(WorkflowStatus flowStatus);
        event Action OnStart, OnLogin, OnMenu, OnLoadSimulation,OnSimulation,OnExitSimulation,OnResults,OnEndSimulation;
    }
}
