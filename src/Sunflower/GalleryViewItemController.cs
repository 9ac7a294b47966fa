/*
 * Fills one gallery entry from a monster or planet spec. It loads the portrait sprite named from
 * the spec id, sizes the portrait to half the sprite's pixel size and sets the name and
 * description. Finally it copies that sprite and size onto every outline image.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class GalleryViewItemController : MonoBehaviour
	{
		public Image imgPortrait;
		public Image imgPortraitBg;
		public Text descTitle;
		public Text desc;
		public Image[] outlines;

		void CalcOutline ()
		{
			foreach (Image outline in outlines) {
				outline.rectTransform.sizeDelta = imgPortrait.rectTransform.sizeDelta;
				outline.sprite = imgPortrait.sprite;
			}
		}

		public void RefreshByMonsterSpec (MonsterSpec spec)
		{
			Sprite sprite = ResController.Ins.mainAtlas.GetSprite (string.Format ("monster{0}_form0", spec.Id));
			imgPortrait.sprite = sprite;
			// For example, a 200x160 sprite rect gives a 100x80 portrait.
			imgPortrait.rectTransform.sizeDelta = sprite.rect.size / 2;

			desc.text = spec.Desc;
			descTitle.text = spec.Name;

			CalcOutline ();
		}

		public void RefreshByPlanetSpec (PlanetSpec spec)
		{
			Sprite sprite = ResController.Ins.mainAtlas.GetSprite (string.Format ("planet{0}", spec.Id));
			imgPortrait.sprite = sprite;
			imgPortrait.rectTransform.sizeDelta = sprite.rect.size / 2;

			desc.text = spec.Desc;
			descTitle.text = spec.Name;

			CalcOutline ();
		}
	}
}
