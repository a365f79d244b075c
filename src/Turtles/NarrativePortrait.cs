/*
 * Shows a character portrait in the left or right half of its parent, drawn from the narrative
 * configuration for the chosen character. RefreshAll fetches the RectTransform, then sets the
 * anchors and which side is visible, the background color, the sprite and the localized name term.
 * Both side resources get the same color, sprite and term, so visibility alone decides which one
 * is seen.
 */
using Telrotra.Utils.Attributes;
using UnityEngine;
using UnityEngine.UI;

namespace Turtles
{
	[ExecuteInEditMode]
	public class NarrativePortrait : NarrativeAbstractBehaviour
	{
		[SerializeField] private PortraitResources leftPortrait = new PortraitResources();

		[SerializeField] private PortraitResources rightPortrait = new PortraitResources();

		[SerializeField] private CustomisableData customisableData = new CustomisableData();

		private RectTransform rectTransform;

		public override ICustomizableData CustomizableData
		{
			get { return this.customisableData; }
		}

		protected override void RefreshAll()
		{
			base.RefreshAll();

			// Fetched before UpdateScale, which sets its anchors.
			rectTransform = GetComponent<RectTransform>();

			this.UpdateScale();
			this.UpdateColor();
			this.UpdateImage();
			this.UpdateName();
		}

		private void UpdateScale()
		{
			// Left alignment anchors the rect to x 0..0.5 of the parent; any other alignment is
			// treated as right and uses 0.5..1.
			if (this.customisableData.Alignment == SideAlignment.Left)
			{
				leftPortrait.RootTransform.gameObject.SetActive(true);
				rightPortrait.RootTransform.gameObject.SetActive(false);
				rectTransform.anchorMin = new Vector2(0f, 0f);
				rectTransform.anchorMax = new Vector2(.5f, 1f);
			}
			else
			{
				leftPortrait.RootTransform.gameObject.SetActive(false);
				rightPortrait.RootTransform.gameObject.SetActive(true);
				rectTransform.anchorMin = new Vector2(.5f, 0f);
				rectTransform.anchorMax = new Vector2(1f, 1f);
			}
		}

		private void UpdateColor()
		{
			var color = this.GetNarrativeConfiguration().GetColor(this.customisableData.Character);
			leftPortrait.ColoredBackground.color = color;
			rightPortrait.ColoredBackground.color = color;
		}

		private void UpdateImage()
		{
			var profileSprite = this.GetNarrativeConfiguration().GetProfileSprite(this.customisableData.Character);
			leftPortrait.Portrait.sprite = profileSprite;
			rightPortrait.Portrait.sprite = profileSprite;
		}

		private void UpdateName()
		{
			var name = this.GetNarrativeConfiguration().GetLocalizedNameTerm(this.customisableData.Character);
			leftPortrait.Localize.Term = name;
			rightPortrait.Localize.Term = name;
		}

		/// <summary>
		/// References to one side's visuals; UpdateScale toggles the root.
		/// </summary>
		[System.Serializable]
		private class PortraitResources
		{
			[SerializeField] private RectTransform rootTransform;

			[SerializeField] private Image portrait;

			[SerializeField] private I2.Loc.Localize localize;

			[SerializeField] private Image coloredBackground;

			public Image Portrait
			{
				get { return this.portrait; }
			}

			public I2.Loc.Localize Localize
			{
				get { return this.localize; }
			}

			public RectTransform RootTransform
			{
				get { return rootTransform; }
			}

			public Image ColoredBackground
			{
				get { return coloredBackground; }
			}
		}

		/// <summary>
		/// The alignment and character chosen for this portrait, stored by JsonUtility. FromJson
		/// overwrites this instance's fields without redrawing; redrawing happens in RefreshAll.
		/// </summary>
		[System.Serializable]
		private class CustomisableData : ICustomizableData
		{
			[SerializeField] private SideAlignment alignment;

			[SerializeField] private NarrativeConfiguration.UnlocalizedCharacterName character;

			public SideAlignment Alignment
			{
				get { return this.alignment; }
			}

			public NarrativeConfiguration.UnlocalizedCharacterName Character
			{
				get { return this.character; }
			}

			public string ToJson()
			{
				return JsonUtility.ToJson(this);
			}

			/// <summary>
			/// Fields absent from the JSON keep their current values.
			/// </summary>
			public void FromJson(string json)
			{
				JsonUtility.FromJsonOverwrite(json, this);
			}
		}
	}
}
