/*
 * Fetches the circuit lines from the server once loading finishes and draws them locally.
 * Construct registers the response handler and hooks the orchestrator's load-complete event. That
 * event sends the request. The response creates one renderer per line, and then this object
 * destroys itself.
 */
using RouteCreator;
using TellaDor.Services;
using TellaDor.Services.Network.Messages;
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class PICircuitLinesSync : MonoBehaviour
{
    [Inject] INetworkMessageService networkMessageService;
    [Inject] IOrchestrator orchestrator;
    [Inject] CircuitLineRenderer.CircuitLineRendererFactory _lineRenderFactory;
    [Inject] CircuitLinesInstaller.CircuitLineSettings _settings;

    /// <summary>
    /// Runs after injection. The handler is registered here, before any request can be sent, so the
    /// response always has somewhere to land.
    /// </summary>
    [Inject]
    public void Construct()
    {
        SubscribeToMessages();

        orchestrator.OnLoadComplete += SendRequestMessage;
    }

    void SendRequestMessage()
    {
        networkMessageService.ClientSendMessageToServer(NetMessageType.PIECES_CIRCUITLINES_REQUEST, new EmptyNetMessage());
    }

    void SubscribeToMessages()
    {
        networkMessageService.RegisterClientMessageHandler<CircuitLineNetMessage>(NetMessageType.PIECES_CIRCUITLINES_RESPONSE, OnCircuitLinePiecesResponseReceive);
    }

    void OnCircuitLinePiecesResponseReceive(BaseNetMessage netmsg)
    {
        var typedMessage = (CircuitLineNetMessage)(object)netmsg;
        SetCircuitLines(typedMessage.lines);
        // The sync is one-shot. After the first response is applied, its game object is removed.
        Destroy(gameObject);
    }

    void SetCircuitLines(List<CircuitLineData> lines)
    {
        foreach (var line in lines)
        {
            var lineRenderer = _lineRenderFactory.Create()._unityEngineLineRender;
            // TransformZ makes the line face along the transform's Z axis instead of turning to
            // face the camera.
            lineRenderer.alignment = LineAlignment.TransformZ;
            lineRenderer.material = _settings.SimModeMaterial;
            // positionCount is set first so that SetPositions keeps every path point.
            lineRenderer.positionCount = line.pathPoints.Length;
            lineRenderer.SetPositions(line.pathPoints);
            lineRenderer.startWidth = line.lineWidth;
            lineRenderer.endWidth = line.lineWidth;
            // Reading renderer.material gives this renderer its own copy of the material, so each
            // line's colour does not change the shared SimModeMaterial.
            lineRenderer.material.color = line.lineColor;
        }
    }
}
