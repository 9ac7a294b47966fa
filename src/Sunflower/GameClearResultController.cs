/*
 * Result view for a cleared game. It shows the time and rate it is given, and its OK button
 * restarts play by broadcasting RESET_GAME, unpausing and then popping itself.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class GameClearResultController : ViewBase
	{
		public Text txtTimeResult;
		public Text txtRate;

		public void SetTimeString (string time)
		{
			txtTimeResult.text = time;
		}

		public void SetRate (int rate)
		{
			txtRate.text = string.Format ("(超过了{0}%的玩家)", rate);
		}

		public void OnBtnCbOk ()
		{
            AudioController.Ins.PlayBackgroundMusic ();
            AudioController.Ins.PlayOneShot (ResController.Ins.adClick);

            Messenger.Broadcast(MessageDef.RESET_GAME);
			Messenger<bool>.Broadcast (MessageDef.PAUSE_GAME, false);

			Pop ();
		}
	}
}
