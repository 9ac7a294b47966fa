/*
 * Help pages are the view's first children: each Next hides the children before _currentIndex and
 * shows that one. The third tap closes the view, unpausing and, unless IsReview is set, starting
 * the game.
 */
using UnityEngine;

namespace Sunflower
{
	public class HelpViewController : ViewBase
	{
		private int _currentIndex = 1;

		public bool IsReview { get; set; }

		public void OnBtnCbNext ()
		{
			if (_currentIndex == 3) {
				Messenger<bool>.Broadcast (MessageDef.PAUSE_GAME, false);
				Pop ();

				if (!IsReview)
					Messenger.Broadcast (MessageDef.BEGIN_GAME_SEQ);
			}
			else {
				for (int i = 0; i < _currentIndex; i++) {
					transform.GetChild (i).gameObject.SetActive (false);
				}

				transform.GetChild (_currentIndex++).gameObject.SetActive (true);
			}
		}
	}
}
