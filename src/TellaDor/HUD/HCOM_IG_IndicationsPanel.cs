/*
 * Shows indication messages made of localized text, a body whose alpha controls visibility, and an
 * icon. The icon is either a sprite from the HUD atlas or a frame animation. The atlas is
 * requested after injection and replaced when the ready callback fires, and icon code skips sprite
 * work while the atlas is null. Each new message stops any running animation and hide coroutines,
 * then starts a new hide timer. The animation loop ends on its own once the body alpha returns to
 * 0.
 */
using System;
using System.Collections;
using TellaDor.Services;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;

namespace TellaDor.HUD
{
    public class HCOM_IG_IndicationsPanel : AbstractHComponentWithMessagingSupport
    {
        private SpriteAtlas atlas;
        protected HDES_IG_IndicationsPanel indicationsDescriptor;
        protected IEnumerator animRoutine;
        protected IEnumerator hideRoutine;

        /// <summary>
        /// Zenject calls this method after the fields are injected, so _guiService is available
        /// here.
        /// </summary>
        [Inject]
        public void PostInject () {
            // The returned atlas is stored now and may be replaced when the ready callback fires.
            atlas = _guiService.GetSpriteAtlas ("HUD_IG_Atlas.spriteatlas", HandleOnAtlasReady);
        }

        private void HandleOnAtlasReady (UnityEngine.Object commonAtlas)
        {
            atlas = (SpriteAtlas) commonAtlas;
        }

        public override void ShowComponent(object screenData)
        {

        }

        public override void InitializeComponent(IHScreen screen, IHComponentDescriptor descriptor)
        {
            base.InitializeComponent(screen, descriptor);
            this.indicationsDescriptor = descriptor as HDES_IG_IndicationsPanel;

            SetInitialValues();
        }

        public override void ShowMessage(IHUDMessage message)
        {
            // Messages of any other type are ignored.
            if (message is IndicationMessageData)
            {
                // Stopping the earlier coroutines keeps an old timer from hiding the new message
                // early and keeps two animations from fighting over the same sprite.
                if(animRoutine != null) {
                    StopCoroutine(animRoutine);
                }
                if(hideRoutine != null) {
                    StopCoroutine(hideRoutine);
                }
                // A null message text keeps the previous text, while the body is still made
                // visible.
                if(message.message != null) {
                    indicationsDescriptor.indicationText.text = Localization.Get(message.message);
                }
                indicationsDescriptor.indicationBody.alpha = 1;
                // hideAt is in seconds. Zero or negative values fall back to 5 * 60 = 300 seconds,
                // which is the case for the -1 used by OnPlayAnimPassengers.
                if(message.hideAt > 0) {
                    hideRoutine = HideAt(message.hideAt);
                    StartCoroutine(hideRoutine);
                } else {
                    hideRoutine = HideAt(5 * 60);
                    StartCoroutine(hideRoutine);
                }
                
                ProcessIcon(message.icon);
            }
        }

        public override void HideMessage()
        {
            indicationsDescriptor.indicationBody.alpha = 0;
        }

        protected void ProcessIcon(string icon) {
            // A null or empty icon leaves the image untouched, both its active state and its
            // current sprite.
            if(string.IsNullOrEmpty(icon)) {
                return;
            }

            indicationsDescriptor.indicationImage.gameObject.SetActive(true);
            
            // "anim:NAME" looks up an animation definition through the GUI service. "icon:NAME"
            // and a bare name both take sprite NAME from the atlas.
            if (icon.StartsWith("anim:"))
            {
                var animName = icon.Replace("anim:", "");
                var animDefinition = _guiService.GetAnimationDefinition(animName);
                if (animDefinition != null) {
                    animRoutine = StartAnimation(animDefinition);
                    StartCoroutine(animRoutine);
                } else {
                    Debug.Log("No esta definida la animacion " + animName + " en el fichero GUIManagerConfig");
                }
            }
            else if (icon.StartsWith("icon:"))
            {
                if(atlas != null) {
                    indicationsDescriptor.indicationImage.sprite = atlas.GetSprite(icon.Replace("icon:", ""));
                }
            }
            else
            {
                if(atlas != null) {
                    indicationsDescriptor.indicationImage.sprite = atlas.GetSprite(icon);
                }
            }
        }

        private IEnumerator StartAnimation(IAnimDefinition animDef) {
            var iconpref = animDef.spritePrefix;
            var minValue = animDef.minValue;
            var maxValue = animDef.maxValue;
            var interval = animDef.frameSeconds;

            // Frame numbers run from minValue to maxValue inclusive, so min 1 and max 4 give [1,
            // 2, 3, 4].
            int[] frames = new int[maxValue - minValue + 1];
            for (int i = 0, j = minValue; i < frames.Length; i++, j++)
            {
                frames[i] = j;
            }

            int frameCounter = 0;
            // Loops until HideMessage sets the alpha to 0 or the atlas is null, and both
            // conditions are checked once per frame interval.
            while (indicationsDescriptor.indicationBody.alpha != 0)
            {
                if (atlas == null)
                {
                    break;
                }
                // The sprite name is the prefix followed by the frame number, so prefix P and
                // frame 3 give "P3".
                indicationsDescriptor.indicationImage.sprite = atlas.GetSprite(iconpref + frames[frameCounter].ToString());
                yield return new WaitForSeconds(interval);
                // The counter wraps with a modulo, so after the last frame the animation restarts
                // at the first.
                frameCounter = (frameCounter + 1) % frames.Length;
            }
        }

        private IEnumerator HideAt(float hideAt)
        {
            yield return new WaitForSeconds(hideAt);
            HideMessage();
        }

        /// <summary>
        /// Where we establish the init values for the this part
        /// </summary>
        private void SetInitialValues()
        {
            indicationsDescriptor.indicationBody.alpha = 0;
        }

        /// <summary>
        /// Uses the anim: icon form with a hideAt of -1, so the default 300-second hide timer
        /// applies.
        /// </summary>
        private void OnPlayAnimPassengers()
        {
            ShowMessage(new IndicationMessageData("hud_ig_animPassengers", "anim:IG_A95", "HUD_InGameAtlas", -1f));
        }
    }
}
