/*
 * Manages the goals panel, one prefab row per goal, each bound to an internal alias taken from a
 * fixed pool. The pool holds maxGoals entries named goal_1 to goal_N and is built once the global
 * service is ready. Rows are added empty by the user or rebuilt from a loaded exercise. Title
 * edits and repetition changes are written back as a locution plus a goals-manager entry keyed by
 * the alias. The add button stays hidden while any row has an empty title or the cap is reached.
 * The scroll view grows one row height at a time, up to maxVisibleGoals rows.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class GoalsConfigController : MonoBehaviour
{
    [SerializeField] private GameObject goalPrefab;
    [SerializeField] private GameObject goalsParentPanel;
    [SerializeField] private GameObject addGoalObject;

    /// <summary>
    /// Caps both the number of rows and the size of the alias pool, so every row can always get its
    /// own alias.
    /// </summary>
    [SerializeField] private int maxGoals = 10;
    [SerializeField] private int maxVisibleGoals = 4;

    private RectTransform scrollViewTransform;
    /// <summary>
    /// This is only a starting value. It is replaced by the prefab's real rect height when the
    /// service becomes ready.
    /// </summary>
    private float goalPrefabHeight = 46;

    private List<GameObject> goalList = new List<GameObject>();
    /// <summary>
    /// Maps each alias to whether it is free. True means no row is using it.
    /// </summary>
    private Dictionary<string, bool> availableVariables = new Dictionary<string, bool>();

    public List<GameObject> GoalList {
      get { return goalList; }
    }

    /// <summary> Goal edited event that is fired when the goal's data has been set. </summary>
    public event Action<GameObject> GoalEdited;

    /// <summary> Goal deleted event that is fired when a goal has been fully deleted. </summary>
    public event Action<GameObject> GoalDeleted;


    TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService tmGlobalService;
    private DiContainer diContainer;

    [Inject]
    void Construct(TellaDor.Services.ITrainingManagerEditorGlobalService tgc, DiContainer container)
    {
      diContainer = container;
      tmGlobalService = tgc as TellaDor.Services.TrainingManager.TrainingManagerEditorGlobalService;
      tmGlobalService.OnLoadExerciseTemplateSuccess += HandleOnLoadExerciseTemplateSuccess;
      tmGlobalService.OnNewExercise += Refresh;
      // Initialisation needs the service's data, so it runs now if the service is ready and
      // otherwise waits for OnServiceReady.
      if(tmGlobalService.IsServiceReady){
        HandleOnTMServiceReady(tmGlobalService);
      }else{
        tmGlobalService.OnServiceReady += HandleOnTMServiceReady;
      }
    }

    private void HandleOnTMServiceReady(TellaDor.Services.IService service){
      InitVariableList();
      var scrollViewGO = gameObject.GetComponentInChildren<ScrollRect>().gameObject;
      scrollViewTransform = scrollViewGO.transform as RectTransform;
      // Each row added or removed changes the scroll view height by this amount.
      goalPrefabHeight = ((RectTransform)goalPrefab.transform).rect.height;
    }

    private void HandleOnLoadExerciseTemplateSuccess(){
      LoadGoals();
    }

    void OnDestroy()
    {
      tmGlobalService.OnLoadExerciseTemplateSuccess -= HandleOnLoadExerciseTemplateSuccess;
      tmGlobalService.OnNewExercise -= Refresh;
    }

    /// <summary>
    /// Clears the panel back to its empty state. Every row fires GoalDeleted before it is
    /// destroyed, the scroll view height drops to zero, evaluation by objectives is turned off, and
    /// every alias is marked free again.
    /// </summary>
    private void Refresh(){
      foreach(GameObject goal in goalList)
		  {
			  GoalDeleted?.Invoke(goal);
			  Destroy(goal);
      }
      scrollViewTransform.sizeDelta = new Vector2(scrollViewTransform.sizeDelta.x, 0);
      goalList.Clear();
      tmGlobalService.SetTMEvaluationModeObjectives(false);

      // The keys are copied with ToList because assigning through the indexer while enumerating
      // Keys would invalidate the enumeration.
      foreach(string key in availableVariables.Keys.ToList())
      {
        availableVariables[key] = true;
      }
      addGoalObject.SetActive(true);
    }
    
    private void LoadGoals()
    {
      // Starts from a clean panel, so loading the same template twice does not duplicate rows.
      Refresh();

      var localizaciones = tmGlobalService.Exercise.TrainingManagerExercise.Goals;
      if(localizaciones == null){
        return;
      }
      foreach(TrainingManager.TMGoal goal in localizaciones){
        // The visible title is the text of the locution stored under the goal's alias.
        string titulo = tmGlobalService.GetLocution(goal.Alias).Text;
        AddGoalPrefab(goal.Alias, titulo, goal.Repetitions);
        // The loaded alias is marked as used so GetVariable will not hand it to a new row.
        availableVariables[goal.Alias] = false;
      }
    }

    private void InitVariableList()
    {
      // For example, with maxGoals 10 this creates goal_1 through goal_10, all free.
      for (int i = 1; i <= maxGoals; i++)
      {
        availableVariables.Add("goal_" + i.ToString(), true);
      }
    }

    /// <summary> Adds a new empty goal bound to a free internal variable. </summary>
    public void AddNewGoalPrefab()
    {
      // The new row gets an empty title and 1 repetition, so CheckAddGoalButton hides the add
      // button until the title is filled in.
      AddGoalPrefab(GetVariable(),"",1);
    }

    /// <summary> Adds a goal to the panel. </summary>
    /// <param name="alias">Internal variable name.</param>
    /// <param name="title"> Goal's Title.</param>
    /// <param name="repetitions">Goal's repetitions</param>
    public void AddGoalPrefab(string alias, string title, int repetitions)
    {
      // Requests beyond maxGoals are ignored and create no row.
      if (goalList.Count < maxGoals){
        GameObject goal = Instantiate(goalPrefab, goalsParentPanel.transform);  //Instance
        // The instance is created with Instantiate rather than through the container, so the
        // container is asked to inject its components here.
        diContainer.InjectGameObject(goal);
        // Puts the row right after the existing goal rows, ahead of any other children of the
        // panel.
        goal.transform.SetSiblingIndex(goalList.Count);
        GoalConfController controller = goal.GetComponent<GoalConfController>();

        if(ObjectUtil.IsNotNull(controller)){
          controller.Title.text = title;
          controller.InternVariable.text = alias;
          controller.Repetitions.text = repetitions.ToString();
        }
        InitGoal(goal);
        goalList.Add(goal);
        RefreshScrollViewAdding();
        // Any row at all switches evaluation by objectives on. DeleteGoalPrefab switches it off
        // when the last row goes.
        tmGlobalService.SetTMEvaluationModeObjectives(true);
        CheckAddGoalButton();
      }
    }

    private void InitGoal(GameObject goal){
      GoalConfController controller = goal.GetComponent<GoalConfController>();
      if(ObjectUtil.IsNotNull(controller)){
        controller.Title.onEndEdit.AddListener((a) => OnEndEditing(goal));
        controller.DeleteButton.onClick.AddListener(() => DeleteGoalPrefab(goal));
        controller.IncreaseButton.onClick.AddListener(() => OnIncreaseRepetitions(goal, controller));
        controller.DecreaseButton.onClick.AddListener(() => OnDecreaseRepetitions(goal, controller));
      }
    }

    /// <summary>
    /// Frees the row's alias, removes its locution and goals-manager entry, then destroys the row.
    /// The alias is read from the row's InternVariable text, so that text must hold a pool key.
    /// </summary>
    public void DeleteGoalPrefab(GameObject goal)
    {
      GoalConfController controller = goal.GetComponent<GoalConfController>();
      if(ObjectUtil.IsNotNull(controller)){
        string alias = controller.InternVariable.text;
        availableVariables[alias] = true;
        tmGlobalService.DeleteLocution(alias);
        tmGlobalService.TMGoalsManager.DeleteItem(alias);

        GoalDeleted?.Invoke(goal);
        Destroy(goal);
        goalList.Remove(goal);
        RefreshScrollViewDeleting();
        // With no rows left the add button is always shown. Otherwise the usual empty-title and
        // cap check decides.
        if(goalList.Count == 0){
          addGoalObject.SetActive(true);
          tmGlobalService.SetTMEvaluationModeObjectives(false);
        }else{
          CheckAddGoalButton();
        }
      }
    }

    public void SaveGoals(){
      foreach(GameObject g in goalList)
      {
        SaveGoal(g);
      }
    }

    private void SaveGoal(GameObject goal){
      GoalConfController controller = goal.GetComponent<GoalConfController>();
      if(ObjectUtil.IsNotNull(controller)){
        string alias = controller.InternVariable.text;
        string title = controller.Title.text;
        // The repetitions text is parsed with Convert.ToInt32, which throws on text that is not a
        // number.
        int repetitions = System.Convert.ToInt32(controller.Repetitions.text);

        // The title is stored as a locution under the alias, and the repetitions in the goals
        // manager under the same alias.
        tmGlobalService.AddOrModifyExerciseLocution(alias, title, true);
        tmGlobalService.TMGoalsManager.AddOrModify(alias, repetitions);
      }else{
        Debug.LogError("Could not get goal controller");
      }
    }

    private void OnEndEditing(GameObject goal)
    {
      SaveGoal(goal);
      // Filling in a title may be what lets the add button reappear.
      CheckAddGoalButton();
      GoalEdited?.Invoke(goal);
    }

    private void OnIncreaseRepetitions(GameObject goal, GoalConfController goalController)
    {
      goalController.IncreaseRepetitions();
      // Rows with no title yet are not saved when repetitions change, so no locution with an empty
      // title is stored.
      if(goalController.Title.text != string.Empty){
        SaveGoal(goal);
        GoalEdited?.Invoke(goal);
      }
    }

    private void OnDecreaseRepetitions(GameObject goal, GoalConfController goalController)
    {
      goalController.DecreaseRepetitions();
      if(goalController.Title.text != string.Empty){
        SaveGoal(goal);
        GoalEdited?.Invoke(goal);
      }
    }

    /// <summary>
    /// Shows the add button only below maxGoals and only while every row has a title. For example,
    /// 3 rows with one title still empty keeps it hidden.
    /// </summary>
    private void CheckAddGoalButton()
    {
      if(goalList.Count < maxGoals){
        addGoalObject.SetActive(true);

        foreach(GameObject goal in goalList){
          GoalConfController controller = goal.GetComponent<GoalConfController>();
          if(ObjectUtil.IsNotNull(controller)){
            if(controller.Title.text == string.Empty){
              addGoalObject.SetActive(false);
              break;
            }
          }
        }
      }else{
        addGoalObject.SetActive(false);
      }
    }

    string GetVariable(){
      // Takes the first free alias in the dictionary's enumeration order and marks it used.
      var res = availableVariables.FirstOrDefault(x => x.Value);
      availableVariables[res.Key] = false;
      return res.Key;
    }

    private void RefreshScrollViewAdding(){
      // Grows the view for the first maxVisibleGoals rows only. For example, with 4 visible rows
      // of 46 units it stops at 184, and later rows scroll.
      if(goalList.Count <= maxVisibleGoals){
        if(isActiveAndEnabled){
          StartCoroutine(AdjustScrollViewHeight(goalPrefabHeight));
        }else{
          // Coroutines cannot start on an inactive object, so the height is changed at once in
          // that case.
          scrollViewTransform.sizeDelta += new Vector2(0, goalPrefabHeight);
        }
      }
      if(isActiveAndEnabled){
        StartCoroutine(ScrollToBottom());
      }
    }

    private void RefreshScrollViewDeleting(){
      // Shrinks only when the count after removal is below maxVisibleGoals. For example, 5 to 4
      // rows with 4 visible does not shrink, but 4 to 3 does.
      if(goalList.Count < maxVisibleGoals){
        StartCoroutine(AdjustScrollViewHeight(-goalPrefabHeight));
      }
    }

    IEnumerator ScrollToBottom() {
        // Waits until the end of the frame so layout has taken in the new row before scrolling. A
        // value of 0 is the bottom.
        yield return new WaitForEndOfFrame();
        var scrollRect = GetComponentInChildren<ScrollRect>();
        if(ObjectUtil.IsNotNull(scrollRect)){
          scrollRect.verticalNormalizedPosition = 0;
        }
    }

    IEnumerator AdjustScrollViewHeight(float y) {
        yield return new WaitForEndOfFrame();
        scrollViewTransform.sizeDelta += new Vector2(0, y);
    }
}
