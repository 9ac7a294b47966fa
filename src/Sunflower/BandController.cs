/*
 * Runs the conveyor band. Awake scrolls the band texture in an endless offset tween and subscribes
 * to game messages. From BEGIN_GAME_SEQ on, the Begin coroutine spawns boxes at the band's left
 * edge in a loop, reusing boxes that RECYCLE_BAND_BOX returns to a queue. UPDATE_BACKGROUND sets
 * one speed factor for the texture, every active box and the spawn interval. RESET_GAME restores
 * factor 1, destroys all boxes and restarts spawning if spawning had begun.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class BandController : MonoBehaviour
	{
		public Image imgBand;
		public RectTransform rtBandBoxs;

		private Queue<BandBoxController> _bandBoxQueue = new Queue<BandBoxController> ();
		private RectTransform _rectTransform;
		private Coroutine _bandCoroutine;
		private uint _spawnCount = 0;
		private Material _bandMt;
		private Tween _bandTween;
		private float _bandSpeedFactor = 1;

		private BandBoxController DequeueBandBox ()
		{
			if (_bandBoxQueue.Count == 0) {
				return Instantiate (ResController.Ins.pfbBandBox, rtBandBoxs, false).GetComponent<BandBoxController> ();
			}
			else {
				BandBoxController box = _bandBoxQueue.Dequeue ();
				box.gameObject.SetActive (true);
				return box;
			}
		}

		void Awake ()
		{
			_bandMt = imgBand.materialForRendering;
			_bandMt.SetTextureOffset ("_MainTex", Vector2.zero);
			_bandTween = _bandMt.DOOffset (new Vector2 (-1, 0), Shader.PropertyToID ("_MainTex"), 1.03f).SetLoops (-1);

			Messenger<BandBoxController>.AddListener (MessageDef.RECYCLE_BAND_BOX, RecycleBandBox);
			Messenger.AddListener (MessageDef.BEGIN_GAME_SEQ, () => {
				_bandCoroutine = StartCoroutine (Begin ());
			});
			Messenger.AddListener (MessageDef.RESET_GAME, () => {
				_spawnCount = 0;
				// The speed is reset first, as the restarted spawner places its first box at once.
				_bandTween.timeScale = 1f;
				_bandSpeedFactor = 1;
				if (_bandCoroutine != null) {
					// Pooled boxes are children too, so the queue is emptied along with them
					// rather than keeping boxes that are about to be destroyed.
					_bandBoxQueue.Clear ();
					for (int i = rtBandBoxs.childCount - 1; i >= 0; i--) {
						Destroy (rtBandBoxs.GetChild (i).gameObject);
					}
					StopCoroutine (_bandCoroutine);
					_bandCoroutine = StartCoroutine (Begin ());
				}
			});
			Messenger<PlanetController>.AddListener (MessageDef.UPDATE_BACKGROUND, (PlanetController planet) => {
				_bandTween.timeScale = planet.Spec.BandSpeedFactor;
				_bandSpeedFactor = planet.Spec.BandSpeedFactor;

				foreach (Transform bandBox in rtBandBoxs) {
					if (bandBox.gameObject.activeSelf)
						bandBox.GetComponent<BandBoxController> ().SetScrollSpeedFactor (_bandSpeedFactor);
				}
			});

			_rectTransform = GetComponent<RectTransform> ();
		}

		void RecycleBandBox (BandBoxController box)
		{
			box.gameObject.SetActive (false);
			_bandBoxQueue.Enqueue (box);
		}

		IEnumerator Begin ()
		{
			while (true) {
				BandBoxController box = DequeueBandBox ();
				box.Reset ();

				RectTransform rect = box.GetComponent<RectTransform> ();
				rect.anchoredPosition = new Vector3 (-_rectTransform.rect.width / 2 - rect.rect.width, 0, 0);
				// The count is incremented first, so the first box is shifted down 20, the second
				// up 50, and so on, which puts neighbours at different heights.
				rect.anchoredPosition += (++_spawnCount % 2 == 0) ? new Vector2 (0, 50) : new Vector2 (0, -20);

				box.SetScrollSpeedFactor (_bandSpeedFactor);
				// This equals BandSpeed times the factor; a factor of 2 gives 100. A 100-wide box
				// then waits 130/100 = 1.3 s and travels 130 units, leaving a gap of 0.3 box
				// widths. WaitForSeconds follows Time.timeScale, so pausing also holds spawning.
				float speedFactor = Defaults.BandSpeed + Defaults.BandSpeed * (_bandSpeedFactor - 1);
				yield return new WaitForSeconds (rect.rect.width / speedFactor + rect.rect.width * 0.3f / speedFactor);
			}
		}
	}
}
