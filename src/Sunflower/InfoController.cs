/*
 * Holds the wallet and its label as a singleton set in Awake. SetWalletValue stores a value and
 * shows it, and can count the label up from its current text. A successful monster hit adds that
 * monster's price with a count-up, a particle burst and an icon shake, and RESET_GAME restores the
 * default. Every count-up tween uses id 2 and kills the previous one first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Sunflower
{
	public class InfoController : MonoBehaviour
	{
		int _walletValue;
		int _totalPowerValue;

		public Text txtWalletValue;
		public ParticleSystem ptcWalletGain;

		public Image imgWalletIcon;

		static InfoController _ins;

		public static InfoController Ins { get { return _ins; } }

		public int WalletValue {
			get { return _walletValue; }
		}

		public void SetWalletValue (int v, bool animate)
		{
			if (_walletValue == v)
				return;

			if (animate) {
				DOTween.Kill (2);
				txtWalletValue.DOCounter (int.Parse (txtWalletValue.text), v, 0.8f, false).SetId (2);
			}

			_walletValue = v;
			txtWalletValue.text = _walletValue.ToString ();
		}
		
		void Start ()
		{
			SetWalletValue (Defaults.WalletValue, false);
		}

		void Awake ()
		{
			_ins = this;

			Messenger<bool>.AddListener (MessageDef.PAUSE_GAME, (bool b) => {
                ptcWalletGain.gameObject.SetActive(!b);
			});
			Messenger<PlanetController>.AddListener (MessageDef.SUCCESS_HIT_BY_MONSTER, (PlanetController planet) => {
				DOTween.Kill (2);
				txtWalletValue.DOCounter (int.Parse (txtWalletValue.text), _walletValue + planet.Monster.Price, 0.8f, false).SetId (2);
				_walletValue += planet.Monster.Price;
				ptcWalletGain.Play ();

				DOTween.Kill (imgWalletIcon.rectTransform);
				// The scale is reset before shaking so an interrupted shake doesn't leave the icon
				// mis-sized.
				imgWalletIcon.rectTransform.localScale = Vector3.one;
				imgWalletIcon.rectTransform.DOShakeScale (1.5f, 0.65f, 10, 90);
			});
			Messenger.AddListener (MessageDef.RESET_GAME, () => {
				DOTween.Kill (2);
				SetWalletValue (Defaults.WalletValue, false);
			});
		}
	}
}
