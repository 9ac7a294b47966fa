/*
 * Shows a two-tab gallery. Start fills one scroll list with an item per monster spec and another
 * with an item per planet spec, then shows the monster tab. The tab buttons swap which list is
 * visible and which tab sprite is highlighted.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class GalleryView : ViewBase
	{
		public Image imgTab0;
		public Image imgTab1;
		public ScrollRect scrlMonsters;
		public ScrollRect scrlPlanets;

		/// <summary>
		/// -1 matches no tab, so the first tap on either tab plays the click and switches, even
		/// onto the tab Start already shows.
		/// </summary>
		private int _currentTab = -1;

		void SwitchTab (int tabIndex)
		{
			// Indices other than 0 and 1 change nothing here, though OnBtnCbSwitchTab still
			// records them as current.
			if (tabIndex == 0) {
				imgTab0.sprite = ResController.Ins.menuAndViewAtlas.GetSprite ("bg_tab02");
				imgTab1.sprite = ResController.Ins.menuAndViewAtlas.GetSprite ("bg_tab01");

				scrlMonsters.gameObject.SetActive (true);
				scrlPlanets.gameObject.SetActive (false);
			}
			else if (tabIndex == 1) {
				imgTab0.sprite = ResController.Ins.menuAndViewAtlas.GetSprite ("bg_tab01");
				imgTab1.sprite = ResController.Ins.menuAndViewAtlas.GetSprite ("bg_tab02");

				scrlMonsters.gameObject.SetActive (false);
				scrlPlanets.gameObject.SetActive (true);
			}
		}

		public void OnBtnCbSwitchTab (int tabIndex)
		{
			if (tabIndex == _currentTab)
				return;

			AudioController.Ins.PlayOneShot (ResController.Ins.adClick);

			_currentTab = tabIndex;
			SwitchTab (tabIndex);
		}

		public void OnBtnCbBack ()
		{
			AudioController.Ins.PlayOneShot (ResController.Ins.adClick);

			ViewController.PopView ();
		}

		// Use this for initialization
		void Start ()
		{
			for (int i = 0; i < MonsterSpec.Count; i++) {
				MonsterSpec spec = MonsterSpec.GetSpecById (i);
				GalleryViewItemController ctrl = Instantiate (ResController.Ins.pfbGalleryViewItem, scrlMonsters.content, false).GetComponent<GalleryViewItemController> ();
				ctrl.RefreshByMonsterSpec (spec);
				// Portrait backgrounds cycle through three sprites by index; items 0, 1, 2 and 3
				// get suffixes 1, 2, 3 and 1.
				ctrl.imgPortraitBg.sprite = ResController.Ins.menuAndViewAtlas.GetSprite ("bg_mo0" + (1 + i % 3));
			}
			for (int i = 0; i < PlanetSpec.Count; i++) {
				PlanetSpec spec = PlanetSpec.GetSpecById (i);
				GalleryViewItemController ctrl = Instantiate (ResController.Ins.pfbGalleryViewItem, scrlPlanets.content, false).GetComponent<GalleryViewItemController> ();
				ctrl.RefreshByPlanetSpec (spec);
				ctrl.imgPortraitBg.sprite = ResController.Ins.menuAndViewAtlas.GetSprite ("bg_mo0" + (1 + i % 3));
			}

			SwitchTab (0);
		}
	}
}
