/*
 * Draws a narrative speech bubble whose colors, localized text, optional icon and layout depend on
 * the chosen character, icon and side. RefreshAll applies the color, text term and icon first,
 * then UpdateLeftRight rearranges the layout for the chosen side and re-enables the object. There
 * are two background sets, one per side, both colored alike, and the alignment picks which one is
 * visible.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Telrotra.Utils.Attributes;

namespace Turtles
{
	[ExecuteInEditMode]
	public class NarrativeTextBubble : NarrativeAbstractBehaviour
	{
		[SerializeField] private BackgroundData leftBackground;

		[SerializeField] private BackgroundData rightBackground;

		[SerializeField] private LayoutElement leftSpacer;

		[SerializeField] private LayoutElement rightSpacer;

		[SerializeField] private HorizontalLayoutGroup horizontalLayoutGroup;

		[SerializeField] private RectTransform iconRoot;

		[SerializeField] private Image iconColoredBackground;

		[SerializeField] private RectTransform content;

		[SerializeField] private VerticalLayoutGroup layoutGroup;

		[SerializeField] private Image iconSprite;

		[SerializeField] private I2.Loc.Localize localize;

		[SerializeField] private TextMeshProUGUI text;

		[SerializeField] private CustomisableData customisableData = new CustomisableData();

		/// <summary>
		/// Subtracted from the character color to get the darker shade; alpha is left unchanged.
		/// </summary>
		private Color subtraction = new Color(0.15f, 0.15f, 0.15f, 0f);

		public override ICustomizableData CustomizableData
		{
			get { return this.customisableData; }
		}

		protected override void RefreshAll()
		{
			base.RefreshAll();

			this.UpdateColor();
			this.UpdateText();
			this.UpdateIcon();
			this.UpdateLeftRight();
		}

		private void UpdateLeftRight()
		{
			// Right alignment pivots the content at its top-right corner, and left alignment at
			// its top-left.
			content.pivot = new Vector2(this.customisableData.Alignment == SideAlignment.Right ? 1 : 0, 1);
			layoutGroup.padding.right = this.customisableData.Alignment == SideAlignment.Right ? 50 : 115;
			leftBackground.RootTransform.gameObject.SetActive(customisableData.Alignment == SideAlignment.Left);
			rightBackground.RootTransform.gameObject.SetActive(customisableData.Alignment == SideAlignment.Right);

			text.alignment = customisableData.Alignment == SideAlignment.Right ? TextAlignmentOptions.Right : TextAlignmentOptions.Left;

			// The spacer on the bubble's own side is 50 wide and the other is 400, which pushes
			// the bubble toward its side.
			leftSpacer.preferredWidth = this.customisableData.Alignment == SideAlignment.Left ? 50 : 400;
			rightSpacer.preferredWidth = this.customisableData.Alignment == SideAlignment.Right ? 50 : 400;
			horizontalLayoutGroup.childAlignment = this.customisableData.Alignment == SideAlignment.Left ? TextAnchor.UpperLeft : TextAnchor.UpperRight;
			// With an icon, the text leaves room on the icon's side: left alignment gives margins
			// (0, 0, 60, 0) and right alignment gives (120, 0, 0, 0).
			if (customisableData.IconName != NarrativeConfiguration.IconName.None)
			{
				text.margin = new Vector4(customisableData.Alignment == SideAlignment.Left ? 0 : 120, 0, this.customisableData.Alignment == SideAlignment.Right ? 0 : 60, 0);
			}
			else
			{
				text.margin = Vector4.zero;
			}
			// The icon is anchored at the top corner opposite the text alignment: x 1 for left, x
			// 0 for right.
			Vector2 anchor = new Vector2(this.customisableData.Alignment == SideAlignment.Right ? 0 : 1, 1);
			iconRoot.anchorMax = anchor;
			iconRoot.anchorMin = anchor;
			// Only the x position changes, 930 for right and 27 for left; y is kept.
			content.anchoredPosition = new Vector2(this.customisableData.Alignment == SideAlignment.Right ? 930 : 27, content.anchoredPosition.y);
			// Disabling and re-enabling runs the components' OnDisable and OnEnable, which makes
			// layout components mark their layout for rebuild with the new settings.
			this.gameObject.SetActive(false);
			this.gameObject.SetActive(true);
		}

		private void UpdateColor()
		{
			var color = this.GetNarrativeConfiguration().GetColor(this.customisableData.Character);
			// For example, (0.8, 0.5, 0.3, 1) becomes (0.65, 0.35, 0.15, 1).
			var darker = color - subtraction;
			leftBackground.ColoredBackground.color = color;
			leftBackground.ColoredDarkerBackground.color = darker;
			rightBackground.ColoredBackground.color = color;
			rightBackground.ColoredDarkerBackground.color = darker;
		}

		private void UpdateText()
		{
			localize.Term = customisableData.Text;
		}

		private void UpdateIcon()
		{
			// IconName.None hides the icon root. Otherwise the background takes the character's
			// icon color and the sprite comes from the icon name.
			if (customisableData.IconName != NarrativeConfiguration.IconName.None)
			{
				iconRoot.gameObject.SetActive(true);
				var iconColor = GetNarrativeConfiguration().GetIconColor(customisableData.Character);
				this.iconColoredBackground.color = iconColor;
				iconSprite.sprite = GetNarrativeConfiguration().GetIconSprite(customisableData.IconName);
			}
			else
			{
				iconRoot.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// The side, character, localization term and icon for this bubble, stored by JsonUtility.
		/// FromJson overwrites the fields but does not redraw.
		/// </summary>
		[System.Serializable]
		private class CustomisableData : ICustomizableData
		{
			[SerializeField] private SideAlignment alignment;

			[SerializeField] private NarrativeConfiguration.UnlocalizedCharacterName character;

			[SerializeField, ConstantTag(typeof(string), typeof(NarrativeLines))] private string text;

			[SerializeField] private NarrativeConfiguration.IconName icon;

			public SideAlignment Alignment
			{
				get { return this.alignment; }
			}

			public NarrativeConfiguration.UnlocalizedCharacterName Character
			{
				get { return this.character; }
			}

			public NarrativeConfiguration.IconName IconName
			{
				get { return this.icon; }
			}

			public string Text
			{
				get { return this.text; }
			}

			public string ToJson()
			{
				return JsonUtility.ToJson(this);
			}

			public void FromJson(string json)
			{
				JsonUtility.FromJsonOverwrite(json, this);
			}
		}

		[System.Serializable]
		private class BackgroundData
		{
			[SerializeField] private RectTransform rootTransform;

			[SerializeField] private Image coloredBackground;

			[SerializeField] private Image coloredDarkerBackground;

			public RectTransform RootTransform
			{
				get { return rootTransform; }
			}

			public Image ColoredBackground
			{
				get { return coloredBackground; }
			}

			public Image ColoredDarkerBackground
			{
				get { return coloredDarkerBackground; }
			}
		}
	}
}
