/*
 * Records the world poses of this transform's child vehicles for replay, and is only added when
 * the object's name contains "TrafficCrash". Init collects the children and builds a placeholder
 * frame that puts every vehicle at the configured unused-assets position. The header is the
 * vehicle count as a short, which ReplayTrafficCrashPlayer reads back. The first frame writes the
 * placeholder. After that, a frame is written on the frame after the first and whenever any
 * vehicle has moved. Dispose appends one last placeholder frame at lastIndex + Rate.
 */
using System.Collections.Generic;
using TellaDor.Configuration;
using TellaDor.Services;
using TellaDor.Services.Replay;
using TellaDor.Services.Replay.DataTypes;
using TellaDor.Services.SceneryService;
using UnityEngine;
using Zenject;

public class ReplayTrafficCrashRecorder : ReplayBaseRecorder
{

    [Inject]
    private IConfiguration _configuration;

    private List<Transform> vehicles = new List<Transform>();

    private ReplayMultipleTransformData data;

    /// <summary>
    /// Set on the first frame so the next call records real poses even if nothing has moved since
    /// the placeholder.
    /// </summary>
    private bool secondFrame = false;

    public override RecorderID ID
    {
        get { return RecorderID.TRAFFIC_CRASH; }
    }

    private Vector3 unusedAssetsPosition;

    protected override void Init()
    {
        for (int i = 0; i < this.transform.childCount; i++)
        {
            vehicles.Add(this.transform.GetChild(i));
        }

        unusedAssetsPosition = _configuration.GetSetting<BasicScenerySetting>().unusedAssetsPosition;

        data = new ReplayMultipleTransformData(unusedAssetsPosition, Vector3.zero, vehicles.Count);
    }

    protected override void WriteDefaultData()
    {
        // Cast to short to match the player's ReadInt16.
        Writer.Write((short)vehicles.Count);
    }

    protected override void DoRecord()
    {
        // The first frame records the placeholder poses prepared in Init, not the vehicles'
        // current transforms.
        if (FirstFrame)
        {
            data.Write(Writer);
            secondFrame = true;
        }
        else
        {
            secondFrame = false;
            // Captures the vehicles' current poses into a fresh frame on every later write.
            data = new ReplayMultipleTransformData(vehicles);
            data.Write(Writer);
        }

    }

    protected override bool HasToRecord()
    {
        if (FirstFrame || secondFrame)
        {
            return true;
        }

        foreach (Transform t in vehicles)
        {
            if (ReplayUtils.HasMoved(t))
            {
                return true;
            }
        }

        return false;
    }

    protected override void Dispose()
    {
        // Writes the closing frame's index explicitly, keeping the index-then-data layout the
        // player loops over.
        Writer.Write(lastIndex + Rate);
        data = new ReplayMultipleTransformData(unusedAssetsPosition, Vector3.zero, vehicles.Count);
        data.Write(Writer);
    }

    public override void DefaultConfiguration()
    {
        base.DefaultConfiguration();
        MemoryReservationInKiloBytes = 1500;
    }

    public override bool ShouldAddRecorder()
    {
        return this.name.Contains("TrafficCrash");
    }
}
