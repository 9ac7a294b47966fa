/*
 * Runs one monster from spawn to removal. InitByMonsterSpec picks its sprites, a random starting
 * price and a random growth bonus, and sets WaitToInvade. Invade flies it to the indicated planet,
 * and the tween's onComplete reparents it to that planet and sets Growing. From then on, Update
 * moves it through Growing, Ripe, DyingAway and Gone on one shared _duration timer, recomputes
 * Price each frame and reports each phase change to the planet. Recall, the RESET_GAME message and
 * the end of the Recall animation all lead to the same teardown, DoDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
    public class MonsterController : MonoBehaviour
    {
        public Animator animator;
        public Image imgEggPhaseAppearance;
        public Image imgLeftEggShellAppearance;
        public Image imgRightEggShellAppearance;
        public Image imgGrowingPhaseAppearance;
        /// <summary>
        /// Multiplies elapsed time in all three timed phases, so it also speeds up or slows down
        /// ripening and dying. Invade sets it from the planet's temperature, and InitByMonsterSpec
        /// puts it back to 1.
        /// </summary>
        private float _growthFactor = 1;

        public MonsterSpec Spec { get; set; }
        public MonsterLifeCycle LifeCycle { get; set; }
        public int Price { get; set; }

	    private void Awake()
	    {
		    // Every live monster destroys itself on RESET_GAME. OnDestroy removes the listener so the
		    // messenger keeps no reference to a destroyed object.
		    Messenger.AddListener(MessageDef.RESET_GAME, DoDestroy);
	    }

	    private void OnDestroy()
	    {
		    Messenger.RemoveListener(MessageDef.RESET_GAME, DoDestroy);
		    // Kills every tween whose target is the transform, including the invade flight,
		    // without completing it, so that flight's onComplete never reparents a destroyed
		    // object.
		    transform.DOKill(false);
	    }
	    
        public void Jump()
        {
            // Does nothing while layer 0 is already in the Jump state, so repeated calls neither
            // restart the jump nor stack the sound.
            if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Jump")){
                AudioController.Ins.PlayOneShot(ResController.Ins.adMonsterJump);
                animator.SetTrigger("Jump");
            }
        }

        public void Invade(PlanetController planet)
        {
            // _planet is set right away, before the 0.8 s flight ends. Update runs during the
            // flight, but LifeCycle is still WaitToInvade, so none of its branches match until
            // onComplete sets Growing.
            _planet = planet;
            var rt = transform as RectTransform;
            // Marking the planet during the flight lets RandomizeIndicator skip it before
            // OccupiedBy is called.
            planet.BeingInvaded = true;
            rt.DOAnchorPos(SolarSystemController.Ins.GetIndicatedPlanetCenterPos(), 0.8f).SetEase(Ease.InCubic)
                .onComplete = () =>
                {
                    rt.SetParent(_planet.transform);
                    rt.anchoredPosition -= new Vector2(0, 8);
                    LifeCycle = MonsterLifeCycle.Growing;
                    planet.OccupiedBy(this);
                };
            // A Comfortable planet gives 1, a planet whose Temp equals Spec.TempLike gives 1.2,
            // and any other planet gives 0.8.
            if (_planet.Spec.Temp == Temperature.Comfortable)
            {
                _growthFactor = 1;
                return;
            }

            if (Spec.TempLike == _planet.Spec.Temp)
            {
                _growthFactor = 1.2f;
                return;
            }

            if (Spec.TempLike != _planet.Spec.Temp)
            {
                _growthFactor = 0.8f;
            }
        }

        public void Recall()
        {
            // Update has no branch for Recalling, so the monster stops growing while it leaves.
            LifeCycle = MonsterLifeCycle.Recalling;
            // Stops the ripe flash, which targets the Image, and the dying shake, which targets
            // its RectTransform.
            imgGrowingPhaseAppearance.rectTransform.DOKill(false);
            imgGrowingPhaseAppearance.DOKill(false);
            animator.SetTrigger("Recall");
        }

        /// <summary>
        /// Sends removal through DoDestroy, the same teardown that RESET_GAME uses.
        /// </summary>
        public void OnAnimationCbRecallEnd()
        {
            DoDestroy();
        }

        public void InitByMonsterSpec(MonsterSpec spec)
        {
            Spec = spec;
            _planet = null;
            LifeCycle = MonsterLifeCycle.WaitToInvade;

            // This is the price gain at full growth. For example, a GrowthMax of 200 gives a value
            // from 170 to 200.
            _growthMax = System.Convert.ToInt32(Spec.GrowthMax * Random.Range(0.85f, 1f));
            _growthFactor = 1;
            _duration = 0;

	        // Because _originPrice is an int, this is the int overload of Random.Range, whose
	        // upper bound is exclusive: the price runs from MinPrice to MaxPrice - 1.
	        _originPrice = Random.Range(Spec.MinPrice, Spec.MaxPrice);
            Price = _originPrice;

            imgEggPhaseAppearance.sprite = ResController.Ins.mainAtlas.GetSprite($"monster{Spec.Id}_form0");
            imgGrowingPhaseAppearance.sprite = ResController.Ins.mainAtlas.GetSprite($"monster{Spec.Id}_form1");
            // Shows the sprite at half its pixel size; a 200×160 sprite becomes 100×80. Update
            // repeats this for form2.
            imgGrowingPhaseAppearance.rectTransform.sizeDelta = imgGrowingPhaseAppearance.sprite.rect.size / 2;
            imgLeftEggShellAppearance.sprite = ResController.Ins.mainAtlas.GetSprite($"monster{Spec.Id}_left_shell");
            imgRightEggShellAppearance.sprite = ResController.Ins.mainAtlas.GetSprite($"monster{Spec.Id}_right_shell");
        }

        /// <summary>
        /// Kills the image tweens before destroying the object. The looping ripe flash would
        /// otherwise keep running.
        /// </summary>
        private void DoDestroy()
        {
            imgGrowingPhaseAppearance.rectTransform.DOKill(false);
            imgGrowingPhaseAppearance.DOKill(false);
            Destroy(gameObject);
        }

        private PlanetController _planet;
        /// <summary>
        /// Scaled time spent in the current phase. It is reset to 0 at each phase change.
        /// </summary>
        private float _duration;
        private int _originPrice;
        private int _growthMax;
        /// <summary>
        /// Price at the moment of ripening. DyingAway counts down from this value.
        /// </summary>
        private int _ripePrice;

        private void Update()
        {
            // Nothing happens before Invade assigns a planet.
            if (_planet == null)
                return;

            if (LifeCycle == MonsterLifeCycle.Growing)
            {
                _duration += Time.deltaTime * _growthFactor;
                var ratio = Mathf.Clamp01(_duration / Spec.GrowthDuration);
                // The cubic curve keeps early growth cheap. With _originPrice 100 and _growthMax
                // 200, ratio 0.5 gives 100 + 0.125 × 200 = 125, and ratio 1 gives 300.
                Price = System.Convert.ToInt32(_originPrice + ratio * ratio * ratio * _growthMax);
                imgGrowingPhaseAppearance.rectTransform.localScale = new Vector3(ratio, ratio, ratio);
                if (ratio >= 0.5f)
                {
                    if(!animator.GetCurrentAnimatorStateInfo(0).IsName("Pip"))
                        animator.SetTrigger("Pip");
                }

                if (ratio >= 1)
                {
                    AudioController.Ins.PlayOneShot(ResController.Ins.adMonsterRipe);
                    _planet.MonsterLifeCycleChanged(MonsterLifeCycle.Ripe);
                    _ripePrice = Price;

                    LifeCycle = MonsterLifeCycle.Ripe;
                    _duration = 0;
                    
                    // An endless flash that alternates every 0.05 s. Its target is the Image, so
                    // the DOKill calls at the end of Ripe, in Recall and in DoDestroy stop it.
                    var sequence = DOTween.Sequence();
                    sequence.Append(imgGrowingPhaseAppearance.DOColor(Defaults.dyingAwayColor, 0.05f));
                    sequence.Append(imgGrowingPhaseAppearance.DOColor(Color.white, 0.05f));
                    sequence.SetLoops(-1);
                    sequence.SetTarget(imgGrowingPhaseAppearance);
                }
            }
            else if (LifeCycle == MonsterLifeCycle.Ripe)
            {
                _duration += Time.deltaTime * _growthFactor;
                // While Ripe, Price stays at _ripePrice until RipeDuration of scaled time has
                // passed.
                if (_duration >= Spec.RipeDuration)
                {
                    imgGrowingPhaseAppearance.sprite = ResController.Ins.mainAtlas.GetSprite($"monster{Spec.Id}_form2");
                    imgGrowingPhaseAppearance.rectTransform.sizeDelta = imgGrowingPhaseAppearance.sprite.rect.size / 2;
                    _planet.MonsterLifeCycleChanged(MonsterLifeCycle.DyingAway);
                    LifeCycle = MonsterLifeCycle.DyingAway;
                    _duration = 0;

                    imgGrowingPhaseAppearance.DOKill(false);
                    imgGrowingPhaseAppearance.color = Color.white;
                    // A 60-second shake marks the dying phase. It ends when the monster reaches
                    // Gone, or earlier through Recall or DoDestroy.
                    imgGrowingPhaseAppearance.rectTransform.DOShakeAnchorPos(60, 2, 100, 90, false, false);
                }
            }
            else if (LifeCycle == MonsterLifeCycle.DyingAway)
            {
                _duration += Time.deltaTime * _growthFactor;
                var ratio = Mathf.Clamp01(_duration / Spec.DyingAwayDuration);
                if (ratio >= 1)
                {
                    // Setting Price to 0 removes this monster from the combined total that
                    // SolarSystemController compares with unlock thresholds.
                    Price = 0;
                    _duration = 0;
                    LifeCycle = MonsterLifeCycle.Gone;
                    _planet.MonsterLifeCycleChanged(MonsterLifeCycle.Gone);
                    imgGrowingPhaseAppearance.rectTransform.DOKill(false);
                    return;
                }

                // Price falls linearly from the ripe value. With a _ripePrice of 300, ratio 0.25
                // gives 300 × 0.75 = 225.
                Price = System.Convert.ToInt32(_ripePrice * (1 - ratio));
            }
        }
    }
}
