/*
 * Draws a full-screen IMGUI overlay that counts down to a deadline set by Initialize. When time
 * runs out or the Finish, Skip or Error button is pressed, it raises the matching event once,
 * drops every handler and destroys its own GameObject.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Ads
{
	public class DummyAdDisplay : MonoBehaviour
	{
		public event Action FinishEvent = delegate { };
		public event Action SkipEvent = delegate { };
		public event Action ErrorEvent = delegate { };

		private float dissappearTime;

		protected void Update()
		{
			// Initialize must run before the first Update, because while dissappearTime is still 0
			// this check passes at once. Realtime is used, so the countdown keeps running while
			// time is scaled.
			if ((dissappearTime - Time.realtimeSinceStartup) < 0)
			{
				FinishEvent();
				CleanUp();
			}
		}

		protected void OnGUI()
		{
			// The count is rounded up, so 2.3 seconds left shows as 3.
			GUI.Box(new Rect(0, 0, Screen.width, Screen.height), "Playing ad..." + Environment.NewLine + Mathf.CeilToInt(dissappearTime - Time.realtimeSinceStartup) +
				" second(s) left. ", new GUIStyle(GUI.skin.box) { fontSize = 40, fontStyle = FontStyle.Bold, alignment = TextAnchor.UpperCenter });
			// The three 200x80 buttons are centred horizontally and stacked 100 px apart, with
			// their tops at half the height minus 200, 100 and 0.
			if (GUI.Button(new Rect((Screen.width * 0.5f) - 100, (Screen.height * 0.5f) - 100 - 100, 200, 80), "Finish"))
			{
				FinishEvent();
				CleanUp();
			}
			if (GUI.Button(new Rect((Screen.width * 0.5f) - 100, (Screen.height * 0.5f) - 100, 200, 80), "Skip"))
			{
				SkipEvent();
				CleanUp();
			}
			if (GUI.Button(new Rect((Screen.width * 0.5f) - 100, (Screen.height * 0.5f) - 100 + 100, 200, 80), "Error"))
			{
				ErrorEvent();
				CleanUp();
			}
		}

		public void Initialize(float secondsToRun)
		{
			dissappearTime = Time.realtimeSinceStartup + secondsToRun;
		}

		private void CleanUp()
		{
			// Clearing the events releases the closures that subscribers attached, for example the
			// ad callbacks in DummyAdProvider.
			FinishEvent = null;
			SkipEvent = null;
			ErrorEvent = null;
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
