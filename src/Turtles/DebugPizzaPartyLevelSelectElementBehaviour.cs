/*
 * One row of the debug level list: it shows a level's number, icon and name, and raises
 * SelectedElement with that level's configuration when its button is clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class DebugPizzaPartyLevelSelectElementBehaviour : MonoBehaviour
	{
		[SerializeField] private Button button;

		[SerializeField] private Text levelNumber;

		[SerializeField] private Image levelImage;

		[SerializeField] private Text levelName;

		public event Action<SnackPartyLevelConfiguration> SelectedElement;

		private SnackPartyLevelConfiguration levelConfiguration;

		public void Initialize(int index, SnackPartyLevelConfiguration levelConfiguration)
		{
			this.levelConfiguration = levelConfiguration;
			// The index is zero-based, so index 0 is shown as "1".
			levelNumber.text = (index + 1).ToString();
			levelImage.sprite = levelConfiguration.Icon;
			levelName.text = levelConfiguration.Name;

			// Each Initialize call adds another click listener.
			button.onClick.AddListener(OnPressedButton);
		}

		private void OnPressedButton()
		{
			if (SelectedElement != null)
			{
				SelectedElement(levelConfiguration);
			}
		}
	}
}
