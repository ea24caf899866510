/*
 * Lists one course's exercises in a grid under a header showing the course name, keeps each
 * exercise button in a map keyed by exercise ID, and links the back button and the exercise
 * buttons into one explicit vertical navigation loop. The injection method creates the map and
 * requests the sprite atlas. InitializeComponent stores the descriptor and grid. ShowComponent
 * needs both to have run first. Position sprites are applied only after the atlas has loaded.
 */
namespace TellaDor.HUD
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UnityEngine.U2D;
    using Zenject;

    public class HCOM_ExercisesTeachingPlan: AbstractParametersHComponent
    {
        private Dictionary<string, HWidget> menuButtons;
        private Configuration.Param[] exerciseParameters;
        private Exercises.Exercise[] _exercises;
        private HDES_ExercisesTeachingPlan exercisesDescriptor;
        private SpriteAtlas atlas;
        /// <summary>
        /// Guards the injection method, so a repeated call neither replaces menuButtons nor
        /// requests the atlas again.
        /// </summary>
        private bool initialized = false;
        private UnityEngine.UI.ScrollRect _cachedUIDragScrollView;

        public override string ComponentID
        {
            get
            {
                return GetType().ToString();
            }
        }
        
        void Awake()
        {
            _cachedUIDragScrollView = GetComponent<UnityEngine.UI.ScrollRect>();
        }

        [Inject]
        void Initialize()
        {
            if (!initialized)
            {
                initialized = true;
                menuButtons = new Dictionary<string, HWidget>();
                // The returned atlas is stored now and replaced by the callback later, so it can
                // be null until loading finishes.
                atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady);
            }
           
        }

        /// <summary>
        /// Throws InvalidCastException if the loaded object is not a SpriteAtlas.
        /// </summary>
        private void HandleOnAtlasReady(object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        /// <summary>
        /// The cast throws for any other descriptor type. The grid is laid out immediately.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            exercisesDescriptor = (HDES_ExercisesTeachingPlan)descriptor;
            MenuGrid = exercisesDescriptor.GridGameObject;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();

        }

        public override void ShowComponent(object screenData)
        {
            // Throws InvalidCastException if the screen data is not HUDTeachingPlanScreenData.
            HUDTeachingPlanScreenData cpData = (HUDTeachingPlanScreenData)screenData;
            _exercises = cpData.course.Exercise;

            HWidget previusHWidget = null;
            HWidget firstButton = null;
            Button firstButtonObj = null;
            Button lastButton = null;

            // Emptied on every show, so the map holds only this call's buttons. It throws
            // NullReferenceException if the injection method has not run, because that is where
            // the map is created.
            menuButtons.Clear();
            // The header shows the course name. Its Button, not an exercise button, receives the
            // FIRST or ALONE sprite below.
            HWidget hwidget = _guiService.CreateHUDElement(HWID.HWID_ExerciseParamHUnselectableButton.ToString(), MenuGrid.gameObject);
            hwidget.ParentComponent = this;
            hwidget.ApplyData(cpData.course.Name);
            if (firstButtonObj == null)
            {
                firstButtonObj = hwidget.GetComponent<Button>();
            }
            for (int count = 0; count < _exercises.Length; count++)
            {
                HWidget hParam = _guiService.CreateHUDElement(HWID.HButtonExerciseAction.ToString(), MenuGrid.gameObject);
                hParam.ParentComponent = this;
                if (firstButton == null)
                {
                    firstButton = hParam;
                    // Navigation is a struct, so reusing navParamTemp after assigning it does not
                    // change the back button's copy. The back button keeps its up target and goes
                    // down to the first exercise. The first exercise goes up to the back button,
                    // and its down target stays null until filled later.
                    Navigation navParamTemp = new Navigation();
                    navParamTemp.mode = Navigation.Mode.Explicit;
                    navParamTemp.selectOnDown = hParam.GetComponent<Button>();
                    navParamTemp.selectOnUp = exercisesDescriptor.BackButton.navigation.selectOnUp;
                    exercisesDescriptor.BackButton.navigation = navParamTemp;
                    navParamTemp.selectOnDown = null;
                    navParamTemp.selectOnUp = exercisesDescriptor.BackButton;
                    hParam.GetComponent<Button>().navigation = navParamTemp;
                    hParam.KeyNavegation = navParamTemp;

                }
                else
                {

                    // With exercises A, B and C, after the loop: Back↓A, A↑Back, A↓B, B↑A, B↓C,
                    // C↑B, and C↓ is still null.
                    Navigation navParamTemp = new Navigation();
                    navParamTemp.mode = Navigation.Mode.Explicit;
                    navParamTemp.selectOnDown = hParam.GetComponent<Button>();
                    navParamTemp.selectOnUp = previusHWidget.GetComponent<Button>().navigation.selectOnUp;
                    previusHWidget.GetComponent<Button>().navigation = navParamTemp;
                    previusHWidget.KeyNavegation = navParamTemp;
                    navParamTemp.selectOnDown = null;
                    navParamTemp.selectOnUp = previusHWidget.GetComponent<Button>();
                    hParam.GetComponent<Button>().navigation = navParamTemp;
                    hParam.KeyNavegation = navParamTemp;
                }
                hParam.ApplyData(_exercises[count]);

                lastButton = hParam.GetComponent<Button>();

                previusHWidget = hParam;
                // Dictionary.Add throws ArgumentException on a duplicate exercise ID, which stops
                // the build after that button has been created.
                menuButtons.Add(_exercises[count].ID, hParam);
            }
            // Closes the loop. The last exercise goes down to the back button, and the back button
            // keeps its down target (the first exercise) and goes up to the last one. With A, B
            // and C this adds C↓Back and Back↑C.
            if (previusHWidget != null)
            {

                Navigation navParamTemp = new Navigation();
                navParamTemp.mode = Navigation.Mode.Explicit;
                navParamTemp.selectOnDown = exercisesDescriptor.BackButton;
                navParamTemp.selectOnUp = previusHWidget.GetComponent<Button>().navigation.selectOnUp;
                previusHWidget.GetComponent<Button>().navigation = navParamTemp;
                previusHWidget.KeyNavegation = navParamTemp;
                navParamTemp.selectOnDown = exercisesDescriptor.BackButton.navigation.selectOnDown;
                navParamTemp.selectOnUp = previusHWidget.GetComponent<Button>();
                exercisesDescriptor.BackButton.navigation = navParamTemp;
            }

            // The header gets FIRST when there are two or more exercises and ALONE for one or
            // zero. Both sprite steps are skipped while the atlas is null.
            if(firstButtonObj != null && atlas != null)
            {
                var button = firstButtonObj.GetComponent<Button>();
                if (_exercises.Length > 1)
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.FIRST, atlas);
                else
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.ALONE, atlas);
            }
            
            // With zero exercises lastButton is null. Otherwise the last exercise button gets
            // LAST, unless it is the header's button.
            if (lastButton != null && atlas != null)
            {
                var button = lastButton.GetComponent<Button>();
                 if (lastButton!=firstButtonObj)
                     HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.LAST, atlas);
            }                
            
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
            // Selects the first exercise when the course has one.
            if (firstButton != null)
                EventSystem.current.SetSelectedGameObject(firstButton.gameObject);


        }

		public void OnDrag (PointerEventData eventData)
		{
		}
    }
}
