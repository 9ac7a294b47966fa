/*
 * Drives one box on the conveyor band. Reset gives the box a random monster, shows its price and
 * picks the base sprite from the monster's liked temperature. It then tweens the box right by the
 * parent's width plus two box widths, and broadcasts RECYCLE_BAND_BOX when the move ends so the
 * owner can pool the box. A tap buys the monster when the wallet covers the price and a planet is
 * indicated: the wallet is charged, the monster is reparented to the main canvas and handed to the
 * solar system, and _monster is cleared. Reset must run before Price or a tap, as both read
 * _monster.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Sunflower
{
	public class BandBoxController : MonoBehaviour
	{
		public RectTransform priceRoot;
		public Text txtPrice;
		public Image imgBase;
		public Image imgShadow;
		public RectTransform monsterPlaceHolder;

		/// <summary>
		/// After a purchase the monster leaves the placeholder, so the next Reset finds the
		/// placeholder empty and instantiates a fresh monster.
		/// </summary>
		private MonsterController _monster;
		private Tween moveTween;

		public int Price {
			get { return _monster.Price; }
		}

		public void SetScrollSpeedFactor (float s)
		{
			if (moveTween != null)
				moveTween.timeScale = s;
		}

		public void Reset ()
		{
			priceRoot.gameObject.SetActive (true);

			MonsterSpec monsterSpec = MonsterSpec.GetSpecById (Random.Range (0, MonsterSpec.Count));
			// An empty placeholder means a first use or a bought monster; otherwise the monster
			// still held is re-initialised in place.
			if (monsterPlaceHolder.childCount == 0)
			{
				_monster = Instantiate (ResController.Ins.pfbMonster).GetComponent<MonsterController> ();
				_monster.InitByMonsterSpec (monsterSpec);
				_monster.GetComponent<RectTransform> ().SetParent (monsterPlaceHolder, false);
			}
			else
			{
				_monster.InitByMonsterSpec (monsterSpec);
			}

			txtPrice.text = _monster.Price.ToString ();
			imgShadow.gameObject.SetActive (true);

			switch (monsterSpec.TempLike) {
			case Temperature.Hot:
				imgBase.sprite = ResController.Ins.mainAtlas.GetSprite ("box_02");
				break;
			case Temperature.Comfortable:
				imgBase.sprite = ResController.Ins.mainAtlas.GetSprite ("box_01");
				break;
			case Temperature.Cold:
				imgBase.sprite = ResController.Ins.mainAtlas.GetSprite ("box_03");
				break;
			}

			// For example, a 400-wide parent and a 100-wide box give 600 units, which is 12 s at
			// speed 50.
			float travelDistance = transform.parent.GetComponent<RectTransform> ().rect.width + GetComponent<RectTransform> ().rect.width * 2;
			// Duration is distance over Defaults.BandSpeed, the band's speed at a factor of 1.
			moveTween = transform.DOLocalMoveX (travelDistance, travelDistance / Defaults.BandSpeed).SetRelative ();

			moveTween.onComplete = () => {
				Messenger<BandBoxController>.Broadcast (MessageDef.RECYCLE_BAND_BOX, this);
			};
		}

		void OnDestroy ()
		{
			if (moveTween != null) {
				moveTween.Kill ();
				moveTween = null;
			}
			if (_monster != null) {
				Destroy (_monster.gameObject);
				_monster = null;
			}
		}

		public void OnBtnCbClick ()
		{
			if (_monster == null)
				return;

			if (InfoController.Ins.WalletValue < Price) {
				// The sequence id is txtPrice, so repeated taps don't stack flashes; each flash is
				// three 0.1 s loops out to dyingAwayColor and back.
				if (!DOTween.IsTweening (txtPrice)) {
					Sequence seq = DOTween.Sequence ();
					seq.SetId (txtPrice);
					seq.Append (txtPrice.DOColor (Defaults.dyingAwayColor, 0.05f));
					seq.Append (txtPrice.DOColor (Color.white, 0.05f));
					seq.SetLoops (3);
				}
			}
			else if (InfoController.Ins.WalletValue >= Price) {
				if (SolarSystemController.Ins.GetIndicatedPlanet () != null) {
					AudioController.Ins.PlayOneShot (ResController.Ins.adMonsterInvade);

					InfoController.Ins.SetWalletValue (InfoController.Ins.WalletValue - Price, true);
					imgShadow.gameObject.SetActive (false);
					priceRoot.gameObject.SetActive (false);
					// Passing true keeps the monster where it is on screen as it leaves the moving
					// box.
					_monster.GetComponent<RectTransform> ().SetParent (G.Ins.mainCanvas.transform, true);

					SolarSystemController.Ins.InvadedBy (_monster);

					_monster = null;
				}
				else {
					_monster.Jump ();
				}
			}
		}
	}
}
