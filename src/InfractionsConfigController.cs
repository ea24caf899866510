/*
 * Runs the infractions panel. Each row picks one infraction title from a dropdown and carries a
 * points value. Titles and ids come from a copy of the infractions manager's id-to-title map taken
 * when the service becomes ready. Each dropdown offers its own current choice plus the titles no
 * other row has chosen, so a title can be picked only once. Every change writes the row's id and
 * points to the infractions manager, and deleting a row removes that entry. The panel also edits
 * the exercise's starting points, limited to 0 through 99, and sizes its scroll view one row at a
 * time up to maxVisibleInfractions rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;
using TellaDor.Services;
using TellaDor.Services.TrainingManager;

/// <summary>
/// Handles Infraction configuration panel. User can add up to 99 infractions.
/// </summary>
public class InfractionsConfigController : MonoBehaviour
{

  /// <summary>
  /// A serializable string-to-int dictionary type declared here. Nothing in this class uses it.
  /// </summary>
  [System.Serializable]
  public class SWTypeDictionary : Leap.Unity.SerializableDictionary<string, int> { }
  [SerializeField] private GameObject infractionPrefab;
  [SerializeField] private GameObject infractionsParentPanel;
  [SerializeField] private GameObject addInfractionObject;
  [SerializeField] private TMP_InputField startingPointsField;
  [SerializeField] private int maxInfractions = 99;
  [SerializeField] private int maxVisibleInfractions = 5;

  private RectTransform scrollViewTransform;
  /// <summary>
  /// Infraction id to display title. Titles are turned back into ids by reverse lookup, so each
  /// title is expected to appear once.
  /// </summary>
  private Dictionary<string, string> infractionDict;
  private float infractionPrefabHeight = 46;
  /// <summary>
  /// The last accepted starting-points value. Rejected input in the field is reset to it.
  /// </summary>
  private int startingPoints;

  private List<GameObject> infractionList = new List<GameObject>();

  TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService tmGlobalService;

  /// <summary> Infraction edited event that is fired when the infraction's data has been set. </summary>
  public event Action<GameObject> InfractionEdited;
  /// <summary> Infraction deleted event that is fired when an infraction has been deleted. </summary>
  public event Action<GameObject> InfractionDeleted;

  public List<GameObject> InfractionList{
    get{
      return infractionList;
    }
  }

  [Inject]
  void Construct(ITrainingManagerEditorGlobalService tgc, ICoroutineService coroutineService)
  {
    tmGlobalService = tgc as TrainingManagerEditorGlobalService;
    tmGlobalService.OnNewExercise += Refresh;
    tmGlobalService.OnLoadExerciseTemplateSuccess += LoadInfractions;
    if (tmGlobalService.IsServiceReady){
      HandleOnTMServiceReady(tmGlobalService);
    }else{
      tmGlobalService.OnServiceReady += HandleOnTMServiceReady;
    }
  }

  void OnDestroy()
  {
    tmGlobalService.OnLoadExerciseTemplateSuccess -= LoadInfractions;
    tmGlobalService.OnNewExercise -= Refresh;
    tmGlobalService.OnServiceReady -= HandleOnTMServiceReady;
  }

  private void Refresh(){
    foreach(GameObject infraction in infractionList)
		{
			InfractionDeleted?.Invoke(infraction);
			Destroy(infraction);
    }
    scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, 0);
    infractionList.Clear();
    tmGlobalService.SetTMEvaluationModeInfractions(false);
    startingPoints = 0;
    startingPointsField.text = "0";
  }

  private void HandleOnTMServiceReady(IService service){
    // The handler unsubscribes itself, so the dictionary and sizes are set up only once.
    tmGlobalService.OnServiceReady -= HandleOnTMServiceReady;
    // Copies the manager's map into a new dictionary so this panel works on its own snapshot.
    infractionDict = new Dictionary<string, string>(tmGlobalService.TMInfractionsManager.GetInfractions());
    infractionPrefabHeight = ((RectTransform)infractionPrefab.transform).rect.height;
    var scrollViewGO = gameObject.GetComponentInChildren<ScrollRect>().gameObject;
    scrollViewTransform = scrollViewGO.transform as RectTransform;
  }

  /// <summary>
  /// Rebuilds rows from the loaded exercise. Entries whose id is not in the dictionary are deleted
  /// from the manager instead of being shown.
  /// </summary>
  private void LoadInfractions(){
    Refresh();
    var lista = new List<TrainingManager.TMInfraction>(tmGlobalService.Exercise.TrainingManagerExercise.Infractions);
    foreach(var item in lista){
      if(infractionDict.ContainsKey(item.Id)){
        AddInfractionPrefab(item.Id, System.Convert.ToInt32(item.Points), false);
      }else{
        tmGlobalService.TMInfractionsManager.DeleteItem(item.Id);
      }
    }

    //Get infraction points
    var totalPoints = tmGlobalService.GetTMTotalLicensePoints();
    // The field shows the exercise's total license points after loading, replacing the 0 set by
    // Refresh.
    startingPoints = totalPoints;
    startingPointsField.text = totalPoints.ToString();
  }

  public void AddNewInfractionPrefab(){
    // The empty id is replaced once OnDropdownValueChanged reads the first offered title, which
    // becomes the new row's id.
    AddInfractionPrefab("");
  }

  /// <summary>
  /// Adds an infraction to the panel.
  /// </summary>
  /// <param name="id">Infraction id</param>
  /// <param name="points">Infraction points</param>
  /// <param name="isNew">Whether the infraction is being created by the user</param>
  public void AddInfractionPrefab(string id, int points = 1, bool isNew = true){
    // Requests at or beyond maxInfractions are ignored.
    if (infractionList.Count < maxInfractions){
        GameObject infraction = Instantiate(infractionPrefab, infractionsParentPanel.transform);
        infraction.transform.SetSiblingIndex(infractionList.Count);
        // Options are filled before the listeners are added and before the row joins
        // infractionList, so the new row only sees titles chosen by the rows already present.
        PopulateDropdown(infraction);
        AddListeners(infraction);
        InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
        if(ObjectUtil.IsNotNull(controller)){
          controller.Points.text = points.ToString();
          if(!isNew){
            controller.Id = id;
            var dropdownChoice = infractionDict[id];
            var dropdown = controller.InfractionDropdown;
            List<TMP_Dropdown.OptionData> menuOptions = dropdown.options;
            // Finds the option whose text equals the stored title and selects it. If none matches,
            // the dropdown keeps index 0.
            for (int i = 0; i < menuOptions.Count; i++){
                if (menuOptions[i].text == dropdownChoice)
                {
                    dropdown.value = i; 
                    break;
                }
            }
          }else{
            // A new row opens its dropdown straight away so the user can pick a title.
            controller.InfractionDropdown.Show();
          }
        }
        // Called explicitly to record the row's initial id and points. The row is not yet in
        // infractionList, so no earlier id is deleted from the manager.
        OnDropdownValueChanged(infraction);
        infractionList.Add(infraction);
        tmGlobalService.SetTMEvaluationModeInfractions(true);
        RefreshDropdowns();
        RefreshScrollViewAdding();
        // Hides the add button at the cap or when every title is already chosen. For example, with
        // 3 known infractions the button hides on the third row.
        if(infractionList.Count == maxInfractions || GetAvailableInfractionTitles().Count <=0){
          addInfractionObject.SetActive(false);
        }
    }
  }

  private void AddListeners(GameObject infraction)
  {
    InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
    if(ObjectUtil.IsNotNull(controller)){
      controller.InfractionDropdown.onValueChanged.AddListener((a) => OnDropdownValueChanged(infraction));
      controller.DeleteButton.onClick.AddListener(() => DeleteInfraction(infraction));
      controller.IncreaseButton.onClick.AddListener(() => OnIncreasePoints(infraction, controller));
      controller.DecreaseButton.onClick.AddListener(() => OnDecreasePoints(infraction, controller));
    }
  }

  private void OnDecreasePoints(GameObject infraction, InfractionConfController controller)
  {
    controller.DecreasePoints();
    SaveInfraction(controller);
    InfractionEdited?.Invoke(infraction);
  }

  private void OnIncreasePoints(GameObject infraction, InfractionConfController controller)
  {
    controller.IncreasePoints();
    SaveInfraction(controller);
    InfractionEdited?.Invoke(infraction);
  }

  /// <summary>
  /// Deletes the selected infraction.
  /// </summary>
  /// <param name="infraction">Selected game object.</param>
  public void DeleteInfraction(GameObject infraction){
    InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
    if(ObjectUtil.IsNotNull(controller)){
      // Removes the manager entry before the row is removed and destroyed, while its id is still
      // readable.
      tmGlobalService.TMInfractionsManager.DeleteItem(controller.Id);
    }
    infractionList.Remove(infraction);
    
    InfractionDeleted?.Invoke(infraction);
    Destroy(infraction);
    if(infractionList.Count == 0){
      tmGlobalService.SetTMEvaluationModeInfractions(false);
    }
    RefreshScrollViewDeleting();
    // One title has just been freed and the count is below the cap, so the button can always be
    // shown again.
    addInfractionObject.SetActive(true);
    RefreshDropdowns();
  }

  /// <summary>
  /// Populates the dropdown options.
  /// </summary>
  /// <param name="infraction">The infraction to which the dropdown belongs to.</param>
  private void PopulateDropdown(GameObject infraction){
    TMP_Dropdown dropdown = infraction.GetComponentInChildren<TMP_Dropdown>();
    if(ObjectUtil.IsNotNull(dropdown)){
        dropdown.AddOptions(GetAvailableInfractionTitles());
    }
  }

  private void OnDropdownValueChanged(GameObject infraction){
    InfractionConfController controller = infraction.GetComponent<InfractionConfController>();
    if(ObjectUtil.IsNotNull(controller)){
      // A row already in the list owned an earlier id, and that id is removed so the manager does
      // not keep both the old and the new infraction.
      if(infractionList.Contains(infraction)){
        tmGlobalService.TMInfractionsManager.DeleteItem(controller.Id);
      }
      string title = controller.InfractionDropdown.options[controller.InfractionDropdown.value].text;
      // Turns the displayed title back into its id through the dictionary. The key is null if no
      // title matches.
      string key = GetInfractionKey(title);
      controller.Id = key;
      SaveInfraction(controller);
    }
    InfractionEdited?.Invoke(infraction);
    // Every dropdown is rebuilt so the newly chosen title disappears from the other rows and the
    // freed one reappears.
    RefreshDropdowns();
  }

  private void SaveInfraction(InfractionConfController controller){
    int points = System.Convert.ToInt32(controller.Points.text);
    tmGlobalService.TMInfractionsManager.AddOrModify(controller.Id, points);
  }

  private string GetInfractionKey(string value){
    return infractionDict.FirstOrDefault(x => x.Value == value).Key;
  }

  /// <summary>
  /// Each dropdown keeps its current title at index 0 followed by the titles still free. For
  /// example, with titles A, B and C and rows on A and B, the first row offers A and C and the
  /// second offers B and C.
  /// </summary>
  private void RefreshDropdowns(){
    var items = GetAvailableInfractionTitles();
    foreach(GameObject infraction in infractionList){
      TMP_Dropdown dropdown = infraction.GetComponentInChildren<TMP_Dropdown>();
      if(ObjectUtil.IsNotNull(dropdown)){
        var selectedValue = dropdown.options[dropdown.value].text;
        dropdown.ClearOptions();
        dropdown.AddOptions(new List<string>(){selectedValue});
        // Setting index 0 keeps the row's current selection, since that title was just placed
        // first.
        dropdown.value = 0;
        dropdown.AddOptions(items);
        dropdown.RefreshShownValue();
      }
    }
  }

  /// <summary>
  /// Gets a list of all infractions that are already selected in a dropdown AKA all the infractions that we don't want to be
  /// available to the user.
  /// </summary>
  /// <returns>List of selected infractions.</returns>
  private List<string> GetSelectedInfractionTitles(){
    var lista = new List<string>();
    foreach(GameObject infraction in infractionList){
      TMP_Dropdown dropdown = infraction.GetComponentInChildren<TMP_Dropdown>();
      if(ObjectUtil.IsNotNull(dropdown)){
        string title = dropdown.options[dropdown.value].text;
        lista.Add(title);
      }
    }
    return lista;
  }

  /// <summary>
  /// Gets a list of the infractions that are available which means the ones that are not already in a dropdown selected option.
  /// </summary>
  /// <returns>List of available infractions.</returns>
  private List<string> GetAvailableInfractionTitles(){
    // Set difference of all known titles minus the titles currently selected in any row.
    return infractionDict.Values.ToList().Except(GetSelectedInfractionTitles()).ToList();
  }

  /// <summary>
  /// Bound to the starting-points field. Empty input resets to 0. A number in range is stored and
  /// sent to the service, and anything out of range puts the last accepted value back.
  /// Convert.ToInt32 throws on text that is not a number.
  /// </summary>
  public void ManageInitialPointsChange(string value){

    if(value != string.Empty){
      int newPoints = Convert.ToInt32(value);
      if(CanChangeInitialPoints(newPoints)){
        startingPoints = newPoints;
        tmGlobalService.SetTMEvaluationStartingPoints(startingPoints);
      }else{
        startingPointsField.text = startingPoints.ToString();
      }
    }else{
      startingPoints = 0;
      startingPointsField.text = startingPoints.ToString();
      tmGlobalService.SetTMEvaluationStartingPoints(startingPoints);
    }
  }

  private bool CanChangeInitialPoints(int newPoints){
    // Accepts 0 through 99 inclusive. For example, 100 and -1 are rejected.
    return ((newPoints >= 0) && (newPoints <100));
  }

  private void RefreshScrollViewAdding(){
    // Grows the view for the first maxVisibleInfractions rows only. For example, with 5 visible
    // rows of 46 units the height stops at 230.
    if(infractionList.Count <= maxVisibleInfractions){
      if(isActiveAndEnabled){
        StartCoroutine(AdjustScrollViewHeight(infractionPrefabHeight));
      }else{
        scrollViewTransform.sizeDelta += new Vector2(0, infractionPrefabHeight);
      }
    }
    if(isActiveAndEnabled){
      StartCoroutine(ScrollToBottom());
    }
  }

  private void RefreshScrollViewDeleting(){
    // Shrinks only when the remaining count is below the visible limit. For example, going from 6
    // to 5 rows keeps the height.
    if(infractionList.Count < maxVisibleInfractions){
      StartCoroutine(AdjustScrollViewHeight(-infractionPrefabHeight));
    }
  }

  IEnumerator ScrollToBottom() {
        // Waits for end of frame so the layout includes the new row before scrolling to the
        // bottom, where 0 is the bottom.
        yield return new WaitForEndOfFrame();
        var scrollRect = GetComponentInChildren<ScrollRect>();
        if(ObjectUtil.IsNotNull(scrollRect)){
          scrollRect.verticalNormalizedPosition = 0;
        }
    }

    IEnumerator AdjustScrollViewHeight(float v) {
        yield return new WaitForEndOfFrame();
        scrollViewTransform.sizeDelta += new Vector2(0, v);
    }
}
