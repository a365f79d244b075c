/*
 * When the state starts, runs a coroutine that clears the colour and depth buffers to black at the
 * end of two consecutive frames and then quits the application.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Services;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.DefaultActions
{
	public class QuitGameAction : StateAction
	{
		ICoroutineService coroutineService;
	
		public void InjectDependencies(ICoroutineService coroutineService)
		{
			this.coroutineService = coroutineService;
		}

		protected override void OnStateStarted()
		{
			base.OnStateStarted();
			coroutineService.StartCoroutine(ClearScreenAndQuit(), this);
		}
		
		private IEnumerator ClearScreenAndQuit()
		{
			yield return new WaitForEndOfFrame();
			GL.Clear(true, true, Color.black);
			yield return new WaitForEndOfFrame();
			GL.Clear(true, true, Color.black);		
			// Application.Quit is ignored inside the Unity Editor, so there only the screen clears
			// take effect.
			Application.Quit();
		}
	}
}
