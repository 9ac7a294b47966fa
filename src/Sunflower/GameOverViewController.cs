/*
 * Game-over view whose restart button resets and unpauses the game, closes the view, then stops
 * effects and resumes the music.
 */
using UnityEngine;

namespace Sunflower
{
	public class GameOverViewController : ViewBase
	{
		public void OnBtnCbRestart ()
		{
            AudioController.Ins.PlayOneShot (ResController.Ins.adClick);

            Messenger.Broadcast(MessageDef.RESET_GAME);
            Messenger<bool>.Broadcast(MessageDef.PAUSE_GAME, false);

			Pop ();
			AudioController.Ins.StopAudioEffect ();
			AudioController.Ins.PlayBackgroundMusic ();
		}
	}
}
