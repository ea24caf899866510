/*
 * Routes dumper load-level input codes to the cargo manager owned by the deformable terrain
 * service. The manager is fetched only when that service raises OnServiceReady, which Init
 * subscribes to; until then isReady stays false.
 */
using Zenject;
using TellaDor.Services;

public class SceneryCargoManagerInput : BasicPIInputProxy {

  [Inject]
  private IDeformableTerrainsOperationsService deformableMeshesOperationsService;

  private ISceneryCargoManager sceneryCargoManager;
  private bool isReady;
  
  protected override void Init() {
    deformableMeshesOperationsService.OnServiceReady += OnServiceReady;
  }

  private void OnServiceReady(IService service) {
    sceneryCargoManager = deformableMeshesOperationsService.GetCargoManager();
    // isReady is true only when a non-null manager was obtained; Tick dereferences
    // sceneryCargoManager to build its delegates.
    isReady = ObjectUtil.IsNotNull(sceneryCargoManager);
  }

  protected override bool IsReady() => isReady;

  protected override void Tick() {
    CheckInputAndDo((int) ActionControl.SCENERY_DUMPERS_EMPTY, sceneryCargoManager.SetDumpersEmptyFromUser);
    CheckInputAndDo((int) ActionControl.SCENERY_DUMPER_LOAD_0, sceneryCargoManager.SetDumpersLoadLevel0);
    CheckInputAndDo((int) ActionControl.SCENERY_DUMPER_LOAD_25, sceneryCargoManager.SetDumpersLoadLevel25);
    CheckInputAndDo((int) ActionControl.SCENERY_DUMPER_LOAD_50, sceneryCargoManager.SetDumpersLoadLevel50);
    CheckInputAndDo((int) ActionControl.SCENERY_DUMPER_LOAD_75, sceneryCargoManager.SetDumpersLoadLevel75);
    CheckInputAndDo((int) ActionControl.SCENERY_DUMPER_LOAD_100, sceneryCargoManager.SetDumpersLoadLevel100);
  }
}
