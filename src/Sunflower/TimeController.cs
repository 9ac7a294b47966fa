/*
 * Runs a game clock that counts whole seconds in a coroutine and writes them as minutes and
 * seconds to a UI Text. Messenger events drive it: one event starts the count, and another zeroes
 * it and restarts a running count.
 */
using System.Collections;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{

    public class TimeController : MonoBehaviour
    {
        public string timeString
        {
            get
            {
                return txtTime.text;
            }
        }

        public int TotalSeconds
        {
            get { return _secs; }
        }

        public Text txtTime;
        StringBuilder _stringBuild = new StringBuilder();
        int _secs = 0;
        Coroutine _coroutine;

        private void Awake()
        {
            // BEGIN_GAME_SEQ starts the clock. RESET_GAME resets it to zero, and it restarts counting only if a
            // clock coroutine was already started.
            Messenger.AddListener(MessageDef.BEGIN_GAME_SEQ, () =>
            {
                _coroutine = StartCoroutine(Count());
            });

            Messenger.AddListener(MessageDef.RESET_GAME, () =>
            {
                _secs = 0;
                txtTime.text = ConvertToTimeString(_secs);

                if(_coroutine != null)
                {
                    StopCoroutine(_coroutine);
                    _coroutine = StartCoroutine(Count());
                }
                
            });
        }

        /// <summary>
        /// Draws the current value before waiting, so 00:00 appears at once and each increment is
        /// drawn right after its one-second wait.
        /// </summary>
        IEnumerator Count()
        {
            while (true)
            {
                txtTime.text = ConvertToTimeString(_secs);
                yield return new WaitForSeconds(1);
                ++_secs;
            }
        }

        string ConvertToTimeString(int secs)
        {
            // Example: 3725 gives hours 1, mins 2 and seconds 5, and the format prints only the
            // minutes and seconds, "02:05".
            int hours = secs / 3600;
            int mins = (secs - hours * 3600) / 60;
            int seconds = secs - hours * 3600 - mins * 60;

            return string.Format("{0:D2}:{1:D2}", mins, seconds);
        }
    }

}
