namespace Turtles {

	/// <summary>
	/// Interface for buttons that open up for different challenges.
	/// </summary>
	public interface IChallengeEntrance {
		
		void Show();
		void Hide();
		void ForceActivate();
		/// <summary>
		/// Gives the camera target to focus on when the entrance is shown.
		/// </summary>
		CameraFocusHelper.FocusTarget GetFocusedTarget();
	}
}
