/*
 * Base for HUD buttons with left and right arrows around a value label. It also holds a shared
 * helper that skins a Button for its position in a vertical group. ChangeSprite switches the
 * button to sprite-swap transitions and picks the normal, hover and pressed sprites from one of
 * four name families in the given atlas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace TellaDor.HUD
{
	public abstract class HSelectionButton : HButton
	{
		public Button LeftArrowButton;

		public Text SelectionValueLabel;

		public Button RightArrowButton;

		/// <summary>
		/// Clicks on the selection button itself do nothing here. Subclasses can override this
		/// method.
		/// </summary>
		public override void ProcessOnClick()
		{
		}

		public static void ChangeSprite(Button button, BUTTON_POSITION_SPRITE buttonPosition, SpriteAtlas atlas)
		{
			// The transition is switched even when the atlas is null. In that case the sprites and
			// sprite state are left unchanged.
			button.transition = Selectable.Transition.SpriteSwap;
			switch (buttonPosition)
			{
			// ALONE uses the beveled sprites, FIRST the top ones and LAST the "Botton" ones. Any
			// other position falls to the center sprites in the default branch.
			case BUTTON_POSITION_SPRITE.ALONE:
			{
				if (atlas != null)
				{
					button.image.sprite = atlas.GetSprite("GP_BeveledNormal");
					SpriteState spriteState = default(SpriteState);
					spriteState.highlightedSprite = atlas.GetSprite("GP_BeveledHover");
					spriteState.pressedSprite = atlas.GetSprite("GP_BeveledPressed");
					// The selected state reuses the hover sprite, so a button selected by keyboard
					// or controller looks the same as one under the pointer.
					spriteState.selectedSprite = atlas.GetSprite("GP_BeveledHover");
					button.spriteState = spriteState;
				}
				break;
			}
			case BUTTON_POSITION_SPRITE.FIRST:
			{
				if (atlas != null)
				{
					button.image.sprite = atlas.GetSprite("GP_TopNormal");
					SpriteState spriteState2 = default(SpriteState);
					spriteState2.highlightedSprite = atlas.GetSprite("GP_TopHover");
					spriteState2.pressedSprite = atlas.GetSprite("GP_TopPressed");
					spriteState2.selectedSprite = atlas.GetSprite("GP_TopHover");
					button.spriteState = spriteState2;
				}
				break;
			}
			case BUTTON_POSITION_SPRITE.LAST:
			{
				if (atlas != null)
				{
					button.image.sprite = atlas.GetSprite("GP_BottonNormal");
					SpriteState spriteState3 = default(SpriteState);
					spriteState3.highlightedSprite = atlas.GetSprite("GP_BottonHover");
					spriteState3.pressedSprite = atlas.GetSprite("GP_BottonPressed");
					spriteState3.selectedSprite = atlas.GetSprite("GP_BottonHover");
					button.spriteState = spriteState3;
				}
				break;
			}
			default:
			{
				if (atlas != null)
				{
					button.image.sprite = atlas.GetSprite("GP_CenterNormal");
					SpriteState spriteState4 = default(SpriteState);
					spriteState4.highlightedSprite = atlas.GetSprite("GP_CenterHover");
					spriteState4.pressedSprite = atlas.GetSprite("GP_CenterPressed");
					spriteState4.selectedSprite = atlas.GetSprite("GP_CenterHover");
					button.spriteState = spriteState4;
				}
				break;
			}
			}
		}
	}
}
