using UnityEngine;
using UnityEngine.UI;

namespace Telrotra.Utils.UI
{
	/// <summary>
	/// Component that allows for a button to be hidden until something is pressed
	/// </summary>
	public class SkipButton : MonoBehaviour
	{
		[SerializeField] private Button button = null;
        /// <summary>
        /// One-way flag. Nothing here ever resets it.
        /// </summary>
        public bool Skip { get; private set;} = false;

		/// <summary>
		/// Add skip event listener
		/// </summary>
		private void Start()
		{
			this.button.onClick.AddListener(OnSkipButtonClickedEvent);
		}

		/// <summary>
		/// Set skip to true
		/// </summary>
		private void OnSkipButtonClickedEvent()
		{
            this.Skip = true;
		}

		/// <summary>
		/// Check for input
		/// </summary>
		private void Update()
		{
			if (Skip)
			{
				return;
			}

			// Escape skips even while the button is hidden.
			if (Input.GetKeyDown(KeyCode.Escape))
			{
                this.Skip = true;
                return;
			}

			// The first tap or mouse release only reveals the button. Skipping then needs a click
			// on it.
			if (!this.button.gameObject.activeInHierarchy)
			{
				// Show the button once the screen is touched or clicked.
				if (Input.touches.Length > 0 || Input.GetMouseButtonUp(0))
				{
					this.button.gameObject.SetActive(true);
				}
			}
		}
	}
}
