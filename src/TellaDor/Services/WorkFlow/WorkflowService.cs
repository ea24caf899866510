/*
 * Holds the application's current workflow stage and turns each change into an event.
 * SetFlowStatus stores the new status, then raises the event for that stage if it has any
 * subscribers. GlobalInitialization only marks the service ready and announces it.
 */
using TellaDor.Services;
using System;
using UnityEngine;

namespace TellaDor.Services.WorkFlow
{
    public class WorkflowService : IWorkflowService
    {
        public string ServiceName { get { return this.GetType().ToString(); } }

        public bool IsServiceReady { get; private set; }

        private WorkflowStatus _workflowStatus;

        public WorkflowStatus CurrentFlowStatus { get { return _workflowStatus; } }

        public event ServiceReady OnServiceReady;
        public event ServiceInitializationFailed OnServiceFailed;

        public event Action OnStart;
        public event Action OnLogin;
        public event Action OnMenu;
        public event Action OnLoadSimulation;
        public event Action OnExitSimulation;
        public event Action OnResults;
        public event Action OnEndSimulation;
        public event Action OnSimulation;

        public void GlobalInitialization()
        {
            IsServiceReady = true;
            OnServiceReady?.Invoke(this);
        }

        /// <summary>
        /// Setting the same status twice raises its event again. A status without a case only
        /// updates CurrentFlowStatus.
        /// </summary>
        public void SetFlowStatus(WorkflowStatus flowStatus)
        {
            // The status is stored before the event, so handlers that read CurrentFlowStatus see
            // the new stage.
            _workflowStatus = flowStatus;
            switch (flowStatus)
            {
                case WorkflowStatus.Login:
                    if (ObjectUtil.IsNotNull(OnLogin))
                        OnLogin();
                    break;
                case WorkflowStatus.Menu:
                    if (ObjectUtil.IsNotNull(OnMenu))
                        OnMenu();
                    break;
                case WorkflowStatus.LoadSimulation:
                    if (ObjectUtil.IsNotNull(OnLoadSimulation))
                        OnLoadSimulation();
                    break;
                case WorkflowStatus.Simulation:
                    if (ObjectUtil.IsNotNull(OnSimulation))
                        OnSimulation();
                    break;
                case WorkflowStatus.ExitSimulation:
                    if (ObjectUtil.IsNotNull(OnExitSimulation))
                        OnExitSimulation();
                    break;
                case WorkflowStatus.Results:
                    if (ObjectUtil.IsNotNull(OnResults))
                        OnResults();
                    break;
                // The End status raises OnEndSimulation.
                case WorkflowStatus.End:
                    if (ObjectUtil.IsNotNull(OnEndSimulation))
                        OnEndSimulation();
                    break;
            }
        }
    }
}
