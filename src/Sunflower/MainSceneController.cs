/*
 * Sets up the scene in Awake: 60 fps, single touch, canvas scaling by aspect ratio, and handlers
 * for clear, pause and game over. Pausing sets Time.timeScale to 0. The clear and game-over
 * handlers pause before pushing their result views, and clear also records the run in the saved
 * history. The help view and pause menu are pushed on request. Escape sends the app to the
 * background on Android and quits on other platforms.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class MainSceneController : MonoBehaviour
	{
		public TimeController timeController;
		public ViewController viewController { get; set; }

		private bool _isPaused;

		void Awake ()
		{
			Application.targetFrameRate = 60;
			Input.multiTouchEnabled = false;

			float ratio = (float)Screen.height / Screen.width;
			// Matches height at 4:3 (ratio 1.33) and width at 2:1, blending between, e.g. 16:9
			// gives about 0.33.
			G.Ins.mainCanvas.GetComponent<CanvasScaler> ().matchWidthOrHeight = Mathf.Clamp01 (1 - (ratio - 1.33f) / (2f - 1.33f));
			viewController = GetComponent<ViewController> ();

			Messenger.AddListener (MessageDef.GAME_CLEAR, () => {
				AudioController.Ins.StopBackgroundMusic();
				AudioController.Ins.PlayOneShot(ResController.Ins.adVictory);
				
				Messenger<bool>.Broadcast (MessageDef.PAUSE_GAME, true);
				ViewBase gameClearResultView = Instantiate (ResController.Ins.pfbGameClearResultView).GetComponent<ViewBase> ();
				viewController.PushView (gameClearResultView);

				gameClearResultView.GetComponent<GameClearResultController> ().SetTimeString (timeController.timeString);
				// Integer Random.Range excludes the top value, so the rate runs from 50 to 99.
				int rate = Random.Range (50, 100);
				gameClearResultView.GetComponent<GameClearResultController> ().SetRate (rate);

				// Unix seconds, the form the history view converts back to local time.
				var currentTimestamp = new System.DateTimeOffset (System.DateTime.UtcNow).ToUnixTimeSeconds ();
				SaveController.Ins.SaveData.historyItemDatas.Add (new HistoryItemData (currentTimestamp, timeController.TotalSeconds, rate));
				// Sort order depends on HistoryItemData's comparison: fastest first, so removing
				// index 13 drops the slowest entry when the list was already full.
				SaveController.Ins.SaveData.historyItemDatas.Sort ();
				if (SaveController.Ins.SaveData.historyItemDatas.Count > 13)
				{
					SaveController.Ins.SaveData.historyItemDatas.RemoveAt(13);
				}
				SaveController.Ins.Save ();
			});
			// A timeScale of 0 also halts scaled-time tweens and WaitForSeconds, such as the band
			// scroll and box spawning.
			Messenger<bool>.AddListener (MessageDef.PAUSE_GAME, (bool b) => {
				_isPaused = b;
                Time.timeScale = _isPaused ? 0f : 1f;
			});
			Messenger.AddListener (MessageDef.GAME_OVER, () => {
				AudioController.Ins.PlayOneShot (ResController.Ins.adFailure);
				
				Messenger<bool>.Broadcast (MessageDef.PAUSE_GAME, true);
				ViewBase gameOverView = Instantiate (ResController.Ins.pfbGameOverView).GetComponent<ViewBase> ();
				viewController.PushView (gameOverView);
			});
		}
		
		public void ShowIntroduction ()
		{
			ViewBase helpView = Instantiate (ResController.Ins.pfbHelpView).GetComponent<ViewBase> ();
			viewController.PushView (helpView);
		}

		public void OnBtnCbSetting ()
		{
			AudioController.Ins.PlayOneShot (ResController.Ins.adClick);
			
			ViewBase pauseMenuView = Instantiate (ResController.Ins.pfbPauseMenuView).GetComponent<ViewBase> ();
			viewController.PushView (pauseMenuView);
			Messenger<bool>.Broadcast (MessageDef.PAUSE_GAME, true);
		}

		void Update ()
		{
			if (Input.GetKeyDown (KeyCode.Escape)) {
				
				if(Application.platform == RuntimePlatform.Android)
				{
					using AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
					using AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");  
					// moveTaskToBack on the current activity keeps the app running in the
					// background instead of quitting it.
					jo.Call<bool>("moveTaskToBack", true); 
				}
				else
				{
				    Application.Quit ();
				}
			}
		}
	}
}
