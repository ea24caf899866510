/*
 * Sets up the exercise's circuit lines in the simulation scene and answers network requests for
 * them. On initialization the container injects each configured controller, which is then redrawn
 * from its stored floor points, width and colour. After that a server message handler is
 * registered. When a request arrives, the handler rebuilds line data from every controller's
 * current floor path and sends it to the other peers.
 */
using static FreeRoutesInstaller;
using RouteCreator;
using TellaDor;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using Zenject;

public class CircuitLineTMStep : BaseTrainingManagerStep
{
    [Inject]
    IGameObjectCreationService _goCreationService;

    [Inject]
    DiContainer _container;

    [Inject]
    FreeRouteSettings _settings;

    [Inject]
    INetworkMessageService networkMessageService;
    
    List<CircuitLineController> lines;
    
    public override void InitializeInScene(IExerciseConfiguration exerciseConfiguration)
    {
        InitCircuitLines(exerciseConfiguration);
    }

    private void InitCircuitLines(IExerciseConfiguration exerciseConfiguration)
    {
        InitCircuitLinesInSimulationScene(exerciseConfiguration);
    }

    public void InitCircuitLinesInSimulationScene(IExerciseConfiguration exerciseConfiguration)
    {
        lines = exerciseConfiguration.ExerciseTemplate.TrainingManagerExercise.CircuitLines;
        foreach (CircuitLineController line in lines)
        {
            //Inject to make it networked
            _container.Inject(line);
            line.SetLineFromOutside(line.lineData.floorPoints.ToArray(), line.lineData.LineWidth, line.lineData.LineColor);
        }
        // Registered only after lines is assigned, so the handler has the list to read when a
        // request arrives.
        SubscribeToNetMessages();
    }

    public override void Update()
    {
    }

    public override void FinalizeInScene()
    {
    }

    private void SubscribeToNetMessages()
    {
        networkMessageService.RegisterServerMessageHandler(NetMessageType.PIECES_CIRCUITLINES_REQUEST, OnPiecesCircuitLineRequested);
    }

    void OnPiecesCircuitLineRequested(NetworkMessage message)
    {
        List<CircuitLineData> data = new List<CircuitLineData>();
        foreach (CircuitLineController controller in lines)
        {
            // Uses the controller's _floorPath rather than the lineData floor points used at
            // setup, so peers receive the path the controller currently holds.
            CircuitLineData circuitLineData = new CircuitLineData(controller._floorPath, controller.lineData.LineWidth, controller.lineData.LineColor);
            data.Add(circuitLineData);
        }
        //Send data to client
        CircuitLineNetMessage messageToResend = new CircuitLineNetMessage(data);
        networkMessageService.ServerSendMessageToOthers(NetMessageType.PIECES_CIRCUITLINES_RESPONSE, messageToResend);
    }
}
