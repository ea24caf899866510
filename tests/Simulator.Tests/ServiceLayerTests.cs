using System;
using System.Collections.Generic;
using TellaDor.Exceptions;
using TellaDor.Services;
using TellaDor.Services.WorkFlow;
using TellaDor.ZMS;
using UnityEngine;
using Xunit;
using Zenject;
using static Simulator.Tests.PlayerWorld;

namespace Simulator.Tests
{
    public class ServiceLayerTests : IDisposable
    {
        public void Dispose()
        {
            DestroyProjectContext();
        }

        [Fact]
        public void ErrorResolverDescribesACodeFromTheErrorsFile()
        {
            ErrorResolver resolver = ProjectContainer().Resolve<ErrorResolver>();

            // For a known code the message comes from the errors file, and the given text is not
            // used.
            ErrorDescriptor known = resolver.GetErrorDescriptor(30, 5, "ignored");
            Assert.Equal("A global service is missing from the initialization list", known.ErrorMessage);
            Assert.True(known.MustInterrupExecution);

            // Code 30/6 takes its message from the caller on every call; the first message is not
            // kept.
            Assert.Equal("disk full", resolver.GetErrorDescriptor(30, 6, "disk full").ErrorMessage);
            Assert.Equal("second", resolver.GetErrorDescriptor(30, 6, "second").ErrorMessage);
            // An unknown group and code give ErrorCode "0" and keep the caller's text as the tech
            // message.
            ErrorDescriptor unknown = resolver.GetErrorDescriptor(99, 1, "boom");
            Assert.Equal("0", unknown.ErrorCode);
            Assert.Equal("boom", unknown.TechMessage);
        }

        [Fact]
        public void EventHubDeliversToTheSubscribersOfTheTypeUntilTheyLeave()
        {
            IEventHUB hub = ProjectContainer().Resolve<IEventHUB>();
            List<string> received = new List<string>();
            Subscription<string> subscription = hub.Subscribe<string>(received.Add);
            hub.Subscribe<int>(i => received.Add("int " + i));

            hub.Publish("lap");
            // After UnSubscribe a string reaches no one, and the int subscriber is untouched.
            hub.UnSubscribe(subscription);
            hub.Publish("ignored");
            hub.Publish(3);

            Assert.Equal(new[] { "lap", "int 3" }, received);
        }

        [Fact]
        public void WorkflowRaisesTheEventOfTheNewStatus()
        {
            IWorkflowService workflow = ProjectContainer().Resolve<IWorkflowService>();
            List<string> raised = new List<string>();
            // The handler reads CurrentFlowStatus, so the status is already set when the event is
            // raised.
            workflow.OnMenu += () => raised.Add("menu:" + workflow.CurrentFlowStatus);
            workflow.OnResults += () => raised.Add("results");

            workflow.SetFlowStatus(WorkflowStatus.Menu);
            workflow.SetFlowStatus(WorkflowStatus.Results);

            Assert.Equal(new[] { "menu:Menu", "results" }, raised);
        }
    }
}
