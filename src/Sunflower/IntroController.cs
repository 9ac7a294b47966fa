/*
 * Plays the intro storyboard. Start hides every panel, fades in the first and blocks Next for half
 * a second. Each Next fades in the following panel, and once all panels are shown the start button
 * replaces skip. Skip and start both destroy the intro and start the music, then either show the
 * instructions once and save that, or begin the game.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class IntroController : MonoBehaviour
	{
		public Image[] storyboards;
		
		public GameObject btnStart;
		public GameObject btnSkip;
		public Button btnNext;

		uint _currentStoryboardIndex = 1;
		
		IEnumerator Start ()
		{
			foreach (var storyboard in storyboards)
			{
				storyboard.color = new Color(1,1,1,0);
			}
			storyboards[0].DOFade (1f, 1f);
			btnNext.interactable = false;
			yield return new WaitForSeconds (0.5f);
			btnNext.interactable = true;
		}

		void OnDestroy ()
		{
			foreach (var storyboard in storyboards)
			{
				storyboard.DOKill ();
			}
		}

		public void OnBtnNext ()
		{
			// With 3 panels the index reaches 3 after the second Next, so the third Next swaps the
			// buttons and then returns.
			if (_currentStoryboardIndex == storyboards.Length)
			{
				btnStart.SetActive (true);
				btnSkip.SetActive (false);
			}
			
			if (_currentStoryboardIndex >= storyboards.Length)
				return;
			
			storyboards[_currentStoryboardIndex++].DOFade (1f, 1f);
		}

		public void OnBtnCbSkip ()
		{
			AudioController.Ins.PlayOneShot (ResController.Ins.adClick);
			StartGame ();
		}

		public void OnBtnCbStart ()
		{
			AudioController.Ins.PlayOneShot (ResController.Ins.adClick);
			StartGame ();
		}

		void StartGame ()
		{
			Destroy (gameObject);
			AudioController.Ins.PlayBackgroundMusic ();
			if (!SaveController.Ins.SaveData.instructionShowed)
			{
				SaveController.Ins.SaveData.instructionShowed = true;
				SendMessageUpwards ("ShowIntroduction");
				SaveController.Ins.Save ();
			}
			else
			{
				Messenger.Broadcast (MessageDef.BEGIN_GAME_SEQ);
			}
		}
	}
}
