/*
 * Manages the planet row and where the next monster lands. Reset rebuilds the planet list, locks
 * and indicator, and it runs at Start and on RESET_GAME. IndicatedIndex selects the landing
 * planet; InvadedBy sends a monster there and then picks another free planet. Update sums the
 * prices of all occupied planets' monsters to unlock planets in order, and it ends the game once
 * the last one is unlocked.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Sunflower
{
    /// <summary>
    /// Keeps planets in child order. It unlocks them one at a time as the combined monster value
    /// reaches the next planet's UnlockThreshold, and broadcasts GAME_CLEAR once the last one is unlocked.
    /// </summary>
    public class SolarSystemController : MonoBehaviour
    {
        public Transform tfPlanets;

        private readonly List<PlanetController> _planets = new List<PlanetController>();

        private bool _gameDone = false;

        /// <summary>
        /// A value of -1 means no planet is indicated and the indicator is hidden.
        /// </summary>
        private int _indicatedIndex;

        /// <summary>
        /// Index of the next planet to unlock. It starts at 1 because Reset always unlocks planet
        /// 0.
        /// </summary>
        private int _waitToUnlockIndex = 1;
        public int IndicatedIndex
        {
            set
            {
                _indicatedIndex = value;
                if (_indicatedIndex == -1)
                {
                    tfPlaceIndicator.gameObject.SetActive(false);
                    return;
                }
                tfPlaceIndicator.gameObject.SetActive(true);
                SetIndicatorPos(_indicatedIndex);
            }
            get { return _indicatedIndex; }
        }
        public RectTransform tfPlaceIndicator;
        
        private static SolarSystemController _ins;

	    private void Awake()
	    {
		    // The same RESET_GAME message that makes monsters destroy themselves also rebuilds the board.
		    Messenger.AddListener(MessageDef.RESET_GAME, () =>
		    {
			    Reset();
		    });

            Messenger<PlanetController>.AddListener(MessageDef.SUCCESS_HIT_BY_MONSTER, 
		    planet =>
		    {
			    // On SUCCESS_HIT_BY_MONSTER, a new planet is chosen only when none is indicated.
			    if (IndicatedIndex == -1)
			    {
				    RandomizeIndicator();
			    }
		    });
            _ins = this;
        }

        private void Start()
        {
            Reset();
        }

        private void Reset()
        {
            _gameDone = false;
	        _planets.Clear();
            _waitToUnlockIndex = 1;
            // Planets take their index and spec from their child order. Only planet 0 becomes
            // Unlocked and planet 1 WaitToUnlock; the rest keep whatever state ResetState gives
            // them.
            for (var i = 0; i < tfPlanets.childCount; i++)
            {
                var planet = tfPlanets.GetChild(i).GetComponent<PlanetController>();
                planet.Index = i;
                planet.LoadSpec(i);
                planet.ResetState();

                if (i == 0)
                {
                    planet.LockState = PlanetLockState.Unlocked;
                }
                else if (i == _waitToUnlockIndex)
                {
                    planet.LockState = PlanetLockState.WaitToUnlock;
                }

                _planets.Add(planet);
            }

            // Waits until the end of the frame before indicating planet 0.
            StartCoroutine(InitPlaceHolderIndicator());
        }

        /// <summary>
        /// MonsterController.Invade uses this as its flight target. The planet's world position
        /// goes to screen space, then to a local point in the main canvas.
        /// </summary>
        public Vector2 GetIndicatedPlanetCenterPos()
        {
            Vector2 localPos;
            var screenPos = G.Ins.mainCamera.WorldToScreenPoint(GetIndicatedPlanet().transform.position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(G.Ins.mainCanvas.transform as RectTransform, screenPos, G.Ins.mainCamera, out localPos);
            return localPos;
        }

        private void SetIndicatorPos(int index)
        {
            var planet = tfPlanets.GetChild(index).GetComponent<PlanetController>();
            Vector2 localPos;
            // Places the indicator at the planet's placeholder, converted into this object's
            // RectTransform space.
            var screenPos = RectTransformUtility.WorldToScreenPoint(G.Ins.mainCamera, planet.tfmPlaceIndicatorPlaceHolder.position);
            RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), screenPos, G.Ins.mainCamera, out localPos);
            tfPlaceIndicator.anchoredPosition = localPos;
            tfPlaceIndicator.GetComponent<Animator>().SetTrigger("Reveal");
        }

        /// <summary>
        /// Adds up the current prices, which rise while monsters grow, fall while they die and are
        /// 0 at Gone. Monsters priced 125 and 225 give 350.
        /// </summary>
        public int GetAllOccupiedMonsterPrice()
        {
            var sum = 0;
            foreach (var planet in GetAllPlanets())
            {
                if(planet.IsOccupied)
                    sum += planet.Monster.Price;
            }

            return sum;
        }

        IEnumerator InitPlaceHolderIndicator()
        {
            yield return new WaitForEndOfFrame();
            IndicatedIndex = 0;
        }

        public PlanetController GetIndicatedPlanet()
        {
            if (IndicatedIndex == -1)
                return null;
            return _planets[IndicatedIndex];
        }

        public void InvadedBy(MonsterController monster)
        {
            // Invade marks the planet BeingInvaded before RandomizeIndicator runs, so the planet
            // just chosen cannot be picked again.
            var planet = GetIndicatedPlanet();
            monster.Invade(planet);
            Ins.RandomizeIndicator();
        }

        public void RandomizeIndicator()
        {
            var validPlanets = new List<PlanetController>();
            
            // A candidate must be unlocked, free and not already targeted by a monster in flight.
            // With no candidate the indicator hides until an unlock or SUCCESS_HIT_BY_MONSTER
            // calls this again.
            for (var i = _planets.Count - 1; i >= 0; i--)
            {
                if (_planets[i].LockState == PlanetLockState.Unlocked && !_planets[i].IsOccupied && !_planets[i].BeingInvaded)
                    validPlanets.Add(_planets[i]);
            }

            if (validPlanets.Count == 0)
            {
                IndicatedIndex = -1;
                return;
            }

            // The int Random.Range excludes its upper bound, so idx runs from 0 to Count - 1.
            var idx = Random.Range(0, validPlanets.Count);
            IndicatedIndex = validPlanets[idx].Index;
        }

        public static SolarSystemController Ins => _ins;

        public List<PlanetController> GetAllPlanets()
        {
            return _planets;
        }

        private void Update()
        {
            if(_gameDone)
                return;
            
            // Finishing means the last planet is unlocked. _gameDone keeps GAME_CLEAR to one broadcast
            // until Reset.
            if (_planets[GetAllPlanets().Count - 1].LockState == PlanetLockState.Unlocked)
            {
                _gameDone = true;
                Messenger.Broadcast(MessageDef.GAME_CLEAR);
                return;
            }

            // At most one planet unlocks per frame. With a threshold of 500 and a total of 520,
            // planet 1 unlocks, the index moves to 2 and planet 2 becomes WaitToUnlock. The bound
            // check stops the step after the last planet.
            if (_waitToUnlockIndex < GetAllPlanets().Count && GetAllOccupiedMonsterPrice() >= _planets[_waitToUnlockIndex].Spec.UnlockThreshold)
            {
                _planets[_waitToUnlockIndex].LockState = PlanetLockState.Unlocked;
                Messenger<PlanetController>.Broadcast(MessageDef.UPDATE_BACKGROUND, _planets[_waitToUnlockIndex]);
                if (IndicatedIndex == -1)
                {
                    RandomizeIndicator();
                }

                ++_waitToUnlockIndex;
                if (_waitToUnlockIndex < GetAllPlanets().Count)
                {
                    _planets[_waitToUnlockIndex].LockState = PlanetLockState.WaitToUnlock;
                }
            }
        }
    }
}
