/*
 * Fills a description panel from whichever button, course or exercise info is published on the
 * event hub. All three message types go to OnControlButtonChange, which writes localized texts
 * and, once a sprite atlas is known, swaps icons and backgrounds from it. Subscriptions are made
 * at injection, dropped in OnDisable and renewed in OnEnable. The atlas field carries over between
 * messages, so a message with no Atlas name reuses the previous atlas; HandleOnAtlasReady can also
 * set it when the GUI service delivers one.
 */
using TellaDor.ZMS;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace TellaDor.HUD
{
    public class HCOM_VisualSummaryPanel : AbstractParametersHComponent
    {
        /// <summary>
        /// Last atlas obtained; kept between messages and null until the first one arrives.
        /// </summary>
        private SpriteAtlas atlas;
        public Text DescriptionRowHeaderLabel;
        public Text ParamTitle;
        public Text ParamDescription;
        public Image ParamSprite;
        public Image ParamMiniSprite;
        public Image HeadBackground;
        public Image TitleSeparator;
        public Image FootBackground;
        public Image CategoryImage;

        private IEventHUB _eventHub;
        /// <summary>
        /// Null while the panel is disabled; OnEnable treats a null descriptionInfoSubscription as
        /// the sign to subscribe again.
        /// </summary>
        private Subscription<ButtonDescriptionInfo> descriptionInfoSubscription;
        private Subscription<CourseInfo> coursesSubscription;
        private Subscription<ExerciseInfo> exercisesButtonsSubscription;

        /// <summary>
        /// Subscribes at injection, while OnDisable unsubscribes and OnEnable subscribes again, so a
        /// panel that is disabled and then re-enabled keeps getting updates.
        /// </summary>
        [Zenject.Inject]
        private void Init(IEventHUB eventHub)
        {
            _eventHub = eventHub;
            descriptionInfoSubscription = _eventHub.Subscribe<ButtonDescriptionInfo>(OnControlButtonChange);
            coursesSubscription = _eventHub.Subscribe<CourseInfo>(OnControlButtonChange);
            exercisesButtonsSubscription = _eventHub.Subscribe<ExerciseInfo>(OnControlButtonChange);
        }

        /// <summary>
        /// The argument's Info and ExtendedInfo overrides decide which field supplies the title and
        /// description text.
        /// </summary>
        private void OnControlButtonChange(ButtonInfo info)
        {
            // When ObjectUtil reports the header label null, the whole update, including the
            // category fade, is skipped.
            if (ObjectUtil.IsNull(DescriptionRowHeaderLabel))
            {
                return;
            }

            DescriptionRowHeaderLabel.text = Localization.Get(info.Info).ToUpper();
            ParamTitle.text = Localization.Get(info.Info);
            ParamDescription.text = Localization.Get(info.ExtendedInfo);

            if (ObjectUtil.IsNotNull(info.Atlas) && !info.Atlas.Equals(string.Empty))
            {
                // The returned atlas is stored here; HandleOnAtlasReady may replace it later when
                // its callback fires.
                atlas = atlas = _guiService.GetSpriteAtlas(info.Atlas, HandleOnAtlasReady);
            }

            // With no atlas yet, only the texts and the category fade change for this message.
            if (atlas != null)
            {
                // Mini Icon.
                if (ObjectUtil.IsNotNull(info.MiniIcon) && !info.MiniIcon.Equals(string.Empty))
                {
                    ParamMiniSprite.sprite = atlas.GetSprite(info.MiniIcon);
                    ParamMiniSprite.CrossFadeAlpha(1, 1.8f, false);
                }
                else
                {
                    // A missing mini icon hides the image at once (duration 0), while a present
                    // one fades in over 1.8 seconds.
                    ParamMiniSprite.CrossFadeAlpha(0, 0, false);
                }

                // Head Background.
                if (ObjectUtil.IsNotNull(info.HeadBackground) && !info.HeadBackground.Equals(string.Empty))
                {
                    // Unlike the mini icon, a missing head background, separator or main icon
                    // leaves the previous sprite in place.
                    HeadBackground.sprite = atlas.GetSprite(info.HeadBackground);
                }

                // Title Separator.
                if (ObjectUtil.IsNotNull(info.TitleSeparator) && !info.TitleSeparator.Equals(string.Empty))
                {
                    TitleSeparator.sprite = atlas.GetSprite(info.TitleSeparator);
                }

                // Main Icon.
                if (ObjectUtil.IsNotNull(info.Icon) && !info.Icon.Equals(string.Empty))
                {
                    ParamSprite.sprite = atlas.GetSprite(info.Icon);
                }

                // Foot Background.
                if (ObjectUtil.IsNotNull(FootBackground))
                {
                    // A null or empty FootBackground string in the data fades the foot out.
                    if (ObjectUtil.IsNotNull(info.FootBackground) && !info.FootBackground.Equals(string.Empty))
                    {
                        Sprite sprite = atlas.GetSprite(info.FootBackground);

                        // A name not found in the atlas yields no sprite, which fades the foot out
                        // just like a missing name.
                        if (ObjectUtil.IsNotNull(sprite))
                        {
                            FootBackground.sprite = sprite;
                            FootBackground.CrossFadeAlpha(1, 0.4f, false);
                        }
                        else
                        {
                            FootBackground.CrossFadeAlpha(0, 0.4f, false);
                        }
                    }
                    else
                    {
                        FootBackground.CrossFadeAlpha(0, 0.4f, false);
                    }
                }
            }

            // Disable The Header Category Background.
            CategoryImage.CrossFadeAlpha(0, 0.4f, false);
        }

        private void OnEnable()
        {
            // _eventHub is null before injection, and a non-null subscription means Init already
            // subscribed, so this avoids a second set of handlers.
            if (_eventHub != null && descriptionInfoSubscription == null)
            {
                descriptionInfoSubscription = _eventHub.Subscribe<ButtonDescriptionInfo>(OnControlButtonChange);
                coursesSubscription = _eventHub.Subscribe<CourseInfo>(OnControlButtonChange);
                exercisesButtonsSubscription = _eventHub.Subscribe<ExerciseInfo>(OnControlButtonChange);
            }
        }

        private void OnDisable()
        {
            _eventHub.UnSubscribe(descriptionInfoSubscription);
            _eventHub.UnSubscribe(coursesSubscription);
            _eventHub.UnSubscribe(exercisesButtonsSubscription);
            // Clearing the fields is what lets OnEnable subscribe again after the next enable.
            descriptionInfoSubscription = null;
            coursesSubscription = null;
            exercisesButtonsSubscription = null;
        }

        /// <summary>
        /// Nothing to do on show; content arrives only through hub messages.
        /// </summary>
        public override void ShowComponent(object screenData) { }

        private void HandleOnAtlasReady(Object commonAtlas)
        {
            atlas = (SpriteAtlas)commonAtlas;
        }
    }
}
