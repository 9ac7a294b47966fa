/*
 * Builds the history list on Start. For each saved entry it instantiates a row and fills the Text
 * of its first three children with the local date and time of the timestamp, the score as
 * hh:mm:ss, and the beyond value with a percent sign.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Sunflower
{
	public class HistoryViewController : ViewBase
	{
		public RectTransform historyContent;

		public void OnBtnCbBack ()
		{
			AudioController.Ins.PlayOneShot (ResController.Ins.adClick);

			ViewController.PopView ();
		}

		// Use this for initialization
		void Start ()
		{
			for (int i = 0; i < SaveController.Ins.SaveData.historyItemDatas.Count; i++)
			{
				var go = Instantiate (ResController.Ins.pfbHistoryItem, historyContent, false);

				var unixEpoch = new DateTime (1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
				var localTime =
					unixEpoch.AddSeconds (SaveController.Ins.SaveData.historyItemDatas[i].timestamp).ToLocalTime ();
				go.transform.GetChild (0).GetComponent<Text> ().text = localTime.ToString ("yyyy-MM-dd HH:mm");
				
				// Hours wraps at a day: 3725 s shows 01:02:05, but 90000 s shows 01:00:00.
				var ts = TimeSpan.FromSeconds (SaveController.Ins.SaveData.historyItemDatas[i].score);
				go.transform.GetChild (1).GetComponent<Text> ().text =
					String.Format ("{0:d2}:{1:d2}:{2:d2}", ts.Hours, ts.Minutes, ts.Seconds);
				
				go.transform.GetChild (2).GetComponent<Text> ().text =
					 SaveController.Ins.SaveData.historyItemDatas[i].beyond + "%";
				
			}
		}
	}
}
