/*
 * Fills a grid with a header row and one button per course from the free-practice screen data,
 * then links the back button and the course buttons into one explicit vertical navigation loop.
 * InitializeComponent must run before ShowComponent, because it stores the descriptor and the grid
 * that ShowComponent builds into. The sprite atlas arrives through injection and a load callback.
 * Until the atlas is set, ShowComponent skips the position sprites. After building, the grid
 * layout is recomputed and the first course button gets focus.
 */
namespace TellaDor.HUD
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using UnityEngine.U2D;
    using Zenject;

    public class HCOM_CoursesTeachingPlan: AbstractParametersHComponent
    {

        private Configuration.Param[] exerciseParameters;
        private Course[] _courses;
        private HDES_CoursesTeachingPlan coursesDescriptor;
        private SpriteAtlas atlas;

        private UnityEngine.UI.ScrollRect _cachedUIDragScrollView;
        /// <summary>
        /// Returns the runtime type's full name, for example
        /// "TellaDor.HUD.HCOM_CoursesTeachingPlan", so a subclass reports its own name.
        /// </summary>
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
        void OnInject() {
            // The return value is stored at once, and the callback overwrites it when loading
            // finishes. Until then atlas can be null, which is why the sprite steps in
            // ShowComponent check it.
            atlas = _guiService.GetSpriteAtlas("HUD_GP_CommonAtlas.spriteatlas", HandleOnAtlasReady); 
        }

        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
      
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other descriptor type. The grid is laid out
        /// at once rather than on the next layout pass.
        /// </summary>
        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            coursesDescriptor = (HDES_CoursesTeachingPlan)descriptor;
            MenuGrid = coursesDescriptor.GridGameObject;
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
        }

        public override void ShowComponent(object screenData)
        {

            // A null screenData throws here, before the cast to FreePracticeScreenData.
            Debug.Log("Showing component [" + ComponentID + "] data [" + screenData.GetType() + "]");
            FreePracticeScreenData cpData = (FreePracticeScreenData)screenData;
            _courses = cpData.Exercises.Course;           

            HWidget previusHWidget = null;
            HWidget firstButton = null;
            Button firstButtonObj = null;
            Button lastButton = null;

            // The header comes before every course button and shows a localized text. Its Button,
            // not a course button, is the one that later gets the FIRST or ALONE sprite.
            HWidget hwidget = _guiService.CreateHUDElement(HWID.HWID_ExerciseParamHUnselectableButton.ToString(), MenuGrid.gameObject);
            hwidget.ParentComponent = this;
            hwidget.ApplyData(Localization.Get("Locution_1432"));
            if (firstButtonObj == null)
            {
                firstButtonObj = hwidget.GetComponent<Button>();
            }
            for (int count = 0; count < _courses.Length; count++)
            {
                HWidget hParam = _guiService.CreateHUDElement(HWID.HButtonCourseAction.ToString(), MenuGrid.gameObject);
                hParam.ParentComponent = this;
                if (firstButton == null)
                {
                    firstButton = hParam;
                    // Navigation is a struct, so each assignment copies it, and editing
                    // navParamTemp after giving it to the back button leaves the back button's
                    // copy alone. The back button's down target becomes the first course and its
                    // up target is kept. The first course goes up to the back button, and its down
                    // target stays null until a later step fills it.
                    Navigation navParamTemp = new Navigation();
                    navParamTemp.mode = Navigation.Mode.Explicit;
                    navParamTemp.selectOnDown = hParam.GetComponent<Button>();
                    navParamTemp.selectOnUp = coursesDescriptor.BackButton.navigation.selectOnUp;
                    coursesDescriptor.BackButton.navigation = navParamTemp;
                    navParamTemp.selectOnDown = null;
                    navParamTemp.selectOnUp = coursesDescriptor.BackButton;
                    hParam.GetComponent<Button>().navigation = navParamTemp;
                    hParam.KeyNavegation = navParamTemp;

                }
                else
                {

                    // With courses A, B and C, after the loop: Back↓A, A↑Back, A↓B, B↑A, B↓C, C↑B,
                    // and C↓ is still null.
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
                hParam.ApplyData(_courses[count]);

                lastButton = hParam.GetComponent<Button>();

                previusHWidget = hParam;
            }
            // Closes the loop. The last course goes down to the back button. The back button keeps
            // its down target (the first course) and gets the last course as its up target. With
            // A, B and C this adds C↓Back and Back↑C. With zero courses this block is skipped and
            // the back button is untouched.
            if (previusHWidget != null)
            {

                Navigation navParamTemp = new Navigation();
                navParamTemp.mode = Navigation.Mode.Explicit;
                navParamTemp.selectOnDown = coursesDescriptor.BackButton;
                navParamTemp.selectOnUp = previusHWidget.GetComponent<Button>().navigation.selectOnUp;
                previusHWidget.GetComponent<Button>().navigation = navParamTemp;
                previusHWidget.KeyNavegation = navParamTemp;
                navParamTemp.selectOnDown = coursesDescriptor.BackButton.navigation.selectOnDown;
                navParamTemp.selectOnUp = previusHWidget.GetComponent<Button>();
                coursesDescriptor.BackButton.navigation = navParamTemp;
            }

            // The header gets FIRST when there are two or more courses and ALONE for one or zero
            // courses.
            if(firstButtonObj != null && atlas != null)
            {
                var button = firstButtonObj.GetComponent<Button>();
                if (_courses.Length > 1)
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.FIRST, atlas);
                else
                    HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.ALONE, atlas);
            }
            
            // lastButton is null when there are zero courses. Otherwise the last course button
            // gets the LAST sprite, unless it is the header's button.
            if (lastButton != null && atlas != null)
            {
                var button = lastButton.GetComponent<Button>();
                 if (lastButton!=firstButtonObj)
                     HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.LAST, atlas);
            }                
            
            MenuGrid.SetLayoutHorizontal();
            MenuGrid.SetLayoutVertical();
            // firstButton is null when there are no courses, so selection is skipped on an empty
            // course list.
            if (firstButton != null)
                EventSystem.current.SetSelectedGameObject(firstButton.gameObject);
        }

		public void OnDrag (PointerEventData eventData)
		{
		}
    }
}
