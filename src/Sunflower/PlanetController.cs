/*
 * Drives the UI of one planet slot: its lock state, temperature icon, the occupying monster's
 * price and the recall button. The LockState setter swaps which child objects are visible, but
 * only when the state actually changes. ResetState clears occupancy and forces Locked, so Spec
 * should be loaded through LoadSpec before entering WaitToUnlock or showing the temperature icon.
 * OccupiedBy and OnBtnCbRecall switch between the planet image and the occupied background. Each
 * frame, Update refreshes the monster's price and, while waiting to unlock, the combined occupied
 * price against the unlock threshold.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Sunflower
{
    public class PlanetController : MonoBehaviour
    {
        PlanetLockState _lockState;
        public Text txtCurrentPrice;
        public RectTransform tfWaitToUnlockRoot;
        public Text txtUnlockThreshold;
        public Text txtTotalPower;
        public Slider slTotalPower;
        public Image imgPlanetAppearance;
        public RectTransform tfLockRoot;
        public Image imgOccupiedByBg;
        public Image imgTemp;
        public Transform tfmPlaceIndicatorPlaceHolder;

        private int _index = -1;
        private bool _occupied;
        /// <summary>
        /// Captured in Awake so that resets and new occupations can undo the dying-away tint
        /// applied by MonsterLifeCycleChanged.
        /// </summary>
        private Color _currentPriceOriginColor;

        public PlanetSpec Spec { get; set; }
        public int Index
        {
            get { return _index; }
            set { _index = value; }
        }

        public PlanetLockState LockState
        {
            get { return _lockState; }
            set
            {
                // Assigning the current state again does nothing, so visibility changed elsewhere
                // (such as OccupiedBy hiding the planet image) is not undone by a repeated
                // assignment.
                if (_lockState != value)
                {
                    _lockState = value;
                    switch (_lockState)
                    {
                        case PlanetLockState.Locked:
                            imgOccupiedByBg.gameObject.SetActive(false);
                            txtCurrentPrice.gameObject.SetActive(false);
                            tfWaitToUnlockRoot.gameObject.SetActive(false);
                            imgPlanetAppearance.gameObject.SetActive(false);
                            tfLockRoot.gameObject.SetActive(true);
                            break;
                        case PlanetLockState.WaitToUnlock:
                            imgOccupiedByBg.gameObject.SetActive(false);
                            txtCurrentPrice.gameObject.SetActive(false);
                            tfWaitToUnlockRoot.gameObject.SetActive(true);
                            // Reads Spec, so Spec must be set before entering this state or a
                            // NullReferenceException is thrown.
                            txtUnlockThreshold.text = Spec.UnlockThreshold.ToString();
                            imgPlanetAppearance.gameObject.SetActive(false);
                            tfLockRoot.gameObject.SetActive(false);
                            break;
                        case PlanetLockState.Unlocked:
                            imgOccupiedByBg.gameObject.SetActive(false);
                            txtCurrentPrice.gameObject.SetActive(false);
                            tfWaitToUnlockRoot.gameObject.SetActive(false);
                            imgPlanetAppearance.gameObject.SetActive(true);
                            // The sprite name is "planet" plus the slot index; index 3 loads
                            // "planet3".
                            imgPlanetAppearance.sprite = ResController.Ins.mainAtlas.GetSprite("planet" + _index.ToString());
                            // Halves the sprite's pixel size, so a 200x160 sprite gets a 100x80
                            // rect; the temperature icons follow the same rule.
                            imgPlanetAppearance.rectTransform.sizeDelta = imgPlanetAppearance.sprite.rect.size/2;
                            tfLockRoot.gameObject.SetActive(false);
                            break;
                    }
                }
            }
        }

        public MonsterController Monster
        {
            get;
            set;
        }
        public bool IsOccupied
        {
            get { return _occupied; }
            set 
            { 
                _occupied = value;
                // The price label's visibility follows occupancy directly, independent of
                // LockState.
                txtCurrentPrice.gameObject.SetActive(value);
            }
        }
        public bool BeingInvaded { get; set; }

        void Awake()
        {
            _currentPriceOriginColor = txtCurrentPrice.color;
        }
        public void LoadSpec(int id)
        {
            Spec = PlanetSpec.GetSpecById(id);
        }
        public void ResetState()
        {
            Monster = null;
            txtCurrentPrice.text = "";
            IsOccupied = false;
            BeingInvaded = false;
            // Because the setter ignores unchanged values, a planet that is already Locked keeps
            // its current child visibility here.
            LockState = PlanetLockState.Locked;
            // Shown by default and hidden below only for Comfortable; with no Spec it stays
            // visible with its previous sprite.
            imgTemp.gameObject.SetActive(true);
            txtCurrentPrice.rectTransform.DOKill();
            txtCurrentPrice.color = _currentPriceOriginColor;
            if(Spec != null)
            {
                switch(Spec.Temp)
                {
                    case Temperature.Cold:
                        imgTemp.sprite = ResController.Ins.mainAtlas.GetSprite("ic_snow");
                        imgTemp.rectTransform.sizeDelta = imgTemp.sprite.rect.size/2;
                        break;
                    case Temperature.Hot:
                        imgTemp.sprite = ResController.Ins.mainAtlas.GetSprite("ic_fire");
                        imgTemp.rectTransform.sizeDelta = imgTemp.sprite.rect.size/2;
                        break;
                    case Temperature.Comfortable:
                        imgTemp.gameObject.SetActive(false);
                        break;
                }
            }
            // Stops any scale tween still running from a recall, so it cannot overwrite the reset
            // scale.
            imgPlanetAppearance.rectTransform.DOKill();
            imgPlanetAppearance.rectTransform.localScale = Vector3.one;
        }
        public void OccupiedBy(MonsterController monster)
        {
            Monster = monster;
            BeingInvaded = false;
            IsOccupied = true;
            txtCurrentPrice.color = _currentPriceOriginColor;
            txtCurrentPrice.text = Monster.Price.ToString();
            imgPlanetAppearance.gameObject.SetActive(false);
            // Set to scale zero so a later recall can grow the image from nothing.
            imgPlanetAppearance.rectTransform.localScale = Vector3.zero;
            imgOccupiedByBg.gameObject.SetActive(true);
        }
        public void MonsterLifeCycleChanged(MonsterLifeCycle lifeCycle)
        {
            if(lifeCycle == MonsterLifeCycle.DyingAway)
            {
                // Only DyingAway changes the label; the tint stays until ResetState or OccupiedBy
                // restores the original color.
                txtCurrentPrice.color = Defaults.dyingAwayColor;
            }
        }
        void Update()
        {
            if(IsOccupied)
            {
                // Polled every frame because the monster's price can change after occupation;
                // Monster must be set whenever IsOccupied is true.
                txtCurrentPrice.text = Monster.Price.ToString();
            }
            if(LockState == PlanetLockState.WaitToUnlock)
            {
                int p = SolarSystemController.Ins.GetAllOccupiedMonsterPrice();
                // The fill ratio is capped at 1: a total of 450 against a threshold of 300 gives
                // 1.5, clamped to 1, while the text still shows 450.
                slTotalPower.value = Mathf.Clamp01((float)p / Spec.UnlockThreshold);
                txtTotalPower.text = p.ToString();
            }
        }

        public void OnBtnCbRecall()//When click on planet button.
        {
            // Ignores taps while a recall is already in progress.
            if(this.Monster != null && this.Monster.LifeCycle == MonsterLifeCycle.Recalling)
            {
                return;
            }
            if(IsOccupied)
            {
                AudioController.Ins.PlayOneShot(ResController.Ins.adMonsterRecall);
                IsOccupied = false;
                BeingInvaded = false;
                // Broadcast before Monster.Recall and before Monster is cleared, so listeners see
                // this planet already marked unoccupied.
                Messenger<PlanetController>.Broadcast(MessageDef.SUCCESS_HIT_BY_MONSTER, this);
                imgPlanetAppearance.gameObject.SetActive(true);
                imgOccupiedByBg.gameObject.SetActive(false);
                Monster.Recall();
                Monster = null;
                imgPlanetAppearance.rectTransform.DOKill();
                imgPlanetAppearance.rectTransform.localScale = Vector3.zero;
                // The planet image pops back from zero to full size over 2.2 seconds with an
                // elastic overshoot.
                imgPlanetAppearance.rectTransform.DOScale(Vector3.one, 2.2f).SetEase(Ease.OutElastic);
            }
        }
    }
}
