/*
 * Sets up the main menu for the current session. The free-practice and teaching-plan entries are
 * shown only when the screen data offers them. The remaining buttons get a position sprite or
 * rewired navigation, and one entry is chosen for focus. InitializeComponent must run first to
 * store the descriptor. The atlas is requested on injection and replaced by its load callback.
 */
namespace TellaDor.HUD
{
    using Configuration;
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    using UnityEngine.U2D;
    using Zenject;

    public class HCOM_MainMenu : AbstractHComponent
    {
        private HDES_MainMenu mainMenuDescriptor;
        private SpriteAtlas atlas;

        [Inject]
        void Initialize()
        {
            atlas = _guiService.GetSpriteAtlas("HUD_ComponentsAtlas.asset", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady(UnityEngine.Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);

            mainMenuDescriptor = (HDES_MainMenu)descriptor;
        }

        public override void ShowComponent(object screenData)
        {
            // A null screenData throws here, and the cast below throws if the data is not
            // FreePracticeScreenData.
            Debug.Log("Showing component [" + ComponentID + "] data [" + screenData.GetType() + "]");
            FreePracticeScreenData cpData = (FreePracticeScreenData)screenData;
            mainMenuDescriptor.FreePracticeSelectable.gameObject.SetActive(cpData.FreeExercise.IsFreeExercise());
            mainMenuDescriptor.TeachingPlanSelectable.gameObject.SetActive(ObjectUtil.IsNotNull(cpData.Exercises) && cpData.Exercises.IsTeachingPlan());
            Selectable selectable;
            // When neither mode is available, Disconnect is the only entry. It gets the ALONE
            // sprite and focus.
            if (!cpData.FreeExercise.IsFreeExercise() && (!ObjectUtil.IsNotNull(cpData.Exercises) || !cpData.Exercises.IsTeachingPlan()))
            {
                var button = mainMenuDescriptor.DisconnectSelectable as Button;
                HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.ALONE, atlas);
                selectable = mainMenuDescriptor.DisconnectSelectable;
                
            }
            else if (!cpData.FreeExercise.IsFreeExercise())
            {
                // When only the teaching plan is available, its button is the top visible entry,
                // so it gets the FIRST sprite and focus.
                var button = mainMenuDescriptor.TeachingPlanSelectable as Button;
                HSelectionButton.ChangeSprite(button, BUTTON_POSITION_SPRITE.FIRST, atlas);
                selectable = mainMenuDescriptor.TeachingPlanSelectable;
            }else if (!ObjectUtil.IsNotNull(cpData.Exercises) || !cpData.Exercises.IsTeachingPlan())
            {

                // When only free practice is available, the hidden teaching-plan button is
                // bypassed. Free practice takes over its down target, and Disconnect takes over
                // its up target, so vertical navigation passes over it. Navigation is copied on
                // assignment, so reusing navParamTemp leaves the first button's settings
                // unchanged.
                selectable = mainMenuDescriptor.FreePracticeSelectable;
                Navigation navParamTemp = new Navigation();
                navParamTemp.mode = Navigation.Mode.Explicit;
                navParamTemp.selectOnDown = mainMenuDescriptor.TeachingPlanSelectable.navigation.selectOnDown;
                navParamTemp.selectOnUp = mainMenuDescriptor.FreePracticeSelectable.navigation.selectOnUp;
                mainMenuDescriptor.FreePracticeSelectable.gameObject.GetComponent<Button>().navigation = navParamTemp;
                navParamTemp.selectOnDown = mainMenuDescriptor.DisconnectSelectable.navigation.selectOnDown;
                navParamTemp.selectOnUp = mainMenuDescriptor.TeachingPlanSelectable.navigation.selectOnUp;
                mainMenuDescriptor.DisconnectSelectable.gameObject.GetComponent<Button>().navigation = navParamTemp;
            }
            else
            {
                // Reached only when both modes are available, so IsFreeExercise is true here and
                // free practice gets focus.
                selectable = cpData.FreeExercise.IsFreeExercise() ? mainMenuDescriptor.FreePracticeSelectable : mainMenuDescriptor.DisconnectSelectable;
            }

            // Recorded as the EventSystem's firstSelectedGameObject as well as selected now.
            EventSystem.current.firstSelectedGameObject = selectable.gameObject;
            EventSystem.current.SetSelectedGameObject(selectable.gameObject);
        }

    }
}
