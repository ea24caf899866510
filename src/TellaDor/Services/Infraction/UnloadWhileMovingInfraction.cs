/*
 * Flags changes in the cargo unloaded on the dumper. Each frame it compares the scenery cargo
 * manager's sand and rock unloaded totals with the previous frame's values and feeds whether
 * either one changed into the edge filter. The deformable terrain service is optional; when it is
 * not bound, Init returns early and the component stays disabled and uninitialized.
 */
using UnityEngine;
using Zenject;


namespace TellaDor.Services.Infraction
{
  public class UnloadWhileMovingInfraction : InfractionMonobehaviour
  {
    private float prevSandUnloadedOnDumper;
    private float prevRocksUnloadedOnDumper;
    private FilteredSignalEdge flankedUnloadWhileMoving;
    private IDeformableTerrainsOperationsService deformableMeshesOperationService;
    private ISceneryCargoManager sceneryCargoManager;
    private IOrchestrator _orchestrator;

    [Inject]
    private void Inject([InjectOptional] IDeformableTerrainsOperationsService deformableMeshesOperationService, IOrchestrator orchestrator)
    {
      this.deformableMeshesOperationService = deformableMeshesOperationService;
      _orchestrator = orchestrator;
      enabled = false;
    }

    public override void Init()
    {
      if(deformableMeshesOperationService == null) return;

      flankedUnloadWhileMoving = new FilteredSignalEdge(0.1f, 0.1f);
      flankedUnloadWhileMoving.OnHigh += OnUnloadWhileMovingDetected;
      sceneryCargoManager = deformableMeshesOperationService.GetCargoManager();
      // The baseline is taken at Init, so amounts unloaded before then do not count as a change on
      // the first frame.
      prevSandUnloadedOnDumper = sceneryCargoManager.SandUnloadedOnDumper;
      prevRocksUnloadedOnDumper = sceneryCargoManager.RocksUnloadedOnDumper;


      enabled = true;
      _initialized = true;
    }

    private void OnUnloadWhileMovingDetected()
    {
      FireInfractionEvent();
    }
    
    void Update()
    {
      if (!_initialized)
            return;

      // This is an exact float comparison: any difference, for example sand going from 12.0 to
      // 12.5, makes the frame true. A total that stays the same makes it false.
      bool cargoChanged = sceneryCargoManager.SandUnloadedOnDumper != prevSandUnloadedOnDumper 
                         || sceneryCargoManager.RocksUnloadedOnDumper != prevRocksUnloadedOnDumper;

      flankedUnloadWhileMoving.Update(cargoChanged);
      // Updated after the filter, so the next frame compares against this frame's values.
      prevSandUnloadedOnDumper = sceneryCargoManager.SandUnloadedOnDumper;
      prevRocksUnloadedOnDumper = sceneryCargoManager.RocksUnloadedOnDumper;
    }
    
    public override bool IsInfringing() { return flankedUnloadWhileMoving != null && flankedUnloadWhileMoving.RawSignal; }
    
    public override void Dispose()
    {
      if (_initialized && flankedUnloadWhileMoving != null)
      {
        flankedUnloadWhileMoving.OnHigh -= OnUnloadWhileMovingDetected;
      }

      base.Dispose();
    }

    
  }
}
