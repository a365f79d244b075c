/*
 * Builds a debug list with one element per snack party level from the level database and passes
 * the level picked there to SnackPartyService.SetLevel.
 */
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	public class DebugPizzaPartyLevelSelectBehaviour : MonoBehaviour
	{
		[SerializeField] private DebugPizzaPartyLevelSelectElementBehaviour elementPrefab;

		[SerializeField] private RectTransform contentParent;

		private SnackPartyService snackPartyService;

		private LevelDatabaseService levelDatabase;

		public void InjectDependencies(SnackPartyService snackPartyService, LevelDatabaseService levelDatabase)
		{
			this.snackPartyService = snackPartyService;
			this.levelDatabase = levelDatabase;
			
			// The list is built here; each call to Populate adds a fresh set of elements without
			// removing the old ones.
			Populate();
		}

		protected void Populate()
		{
			var levels = levelDatabase.SnackPartyLevelDatabase.GetAllLevels();

			for (int i = 0; i < levels.Length; i++)
			{
				DebugPizzaPartyLevelSelectElementBehaviour button = Instantiate(elementPrefab, contentParent);
				button.Initialize(i, levels[i]);
				button.SelectedElement += OnSelectedLevel;
			}
		}

		private void OnSelectedLevel(SnackPartyLevelConfiguration levelConfiguration)
		{
			snackPartyService.SetLevel(levelConfiguration);
		}
	}
}
