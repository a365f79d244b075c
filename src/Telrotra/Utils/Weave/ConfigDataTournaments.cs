/*
 * ScriptableObject service for tournament configurations: it returns the default config, looks up
 * a config by ID, and reports which tag strings are enabled. Each TournamentConfigData stores an
 * ID, an image and a localization term, and resolves its title through I2 Localization on every
 * read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Telrotra.Utils.Services;
using Telrotra.Utils.Attributes;

namespace Telrotra.Utils.Weave
{
	public class ConfigDataTournaments : ScriptableObject, IService
	{
		[Serializable]
		private class AllowedTag
		{
			[SerializeField]
			private bool isEnabled;

			[SerializeField]
			private string tag;

			public bool IsEnabled { get { return isEnabled; }}
			public string Tag { get { return tag; }}
		}

		[SerializeField]
		private AllowedTag[] allowedTags = null;

		[SerializeField]
		private TournamentConfigData defaultConfig = null;

		[SerializeField]
		private TournamentConfigData[] tournamentConfigurationList = null;


		/// <summary>
		/// Builds a new array on each read, keeping list order and skipping disabled entries:
		/// (on,"a"),(off,"b"),(on,"c") give ["a","c"].
		/// </summary>
		public string[] AllowedTags
		{
			get
			{
				List<string> tags = new List<string>();
				foreach (AllowedTag allowedTag in allowedTags)
				{
					if (allowedTag.IsEnabled)
					{
						tags.Add(allowedTag.Tag);
					}
				}

				return tags.ToArray();
			}
		}

		// Public methods
		//-------------------------------------------------
		public TournamentConfigData GetDefaultConfig()
		{
			return defaultConfig;
		}

		/// <summary>
		/// Returns the first config with a matching ID. With no match it returns a new config
		/// carrying that ID, an empty title and no image, and that config is not added to the list.
		/// </summary>
		public TournamentConfigData GetConfig(string tournamentConfigID)
		{
			foreach (TournamentConfigData config in tournamentConfigurationList)
			{
				if (config.TournamentConfigID == tournamentConfigID)
				{
					return config;
				}
			}

			return new TournamentConfigData(tournamentConfigID, string.Empty, null);
		}
	}

	[Serializable]
	public class TournamentConfigData
	{
		/// <summary>
		/// FormerlySerializedAs keeps values saved under the old field name.
		/// </summary>
		[SerializeField]
		[ConstantTag(typeof(string), typeof(TournamentConfigID))]
		[UnityEngine.Serialization.FormerlySerializedAs("tournamentId")]
		protected string tournamentConfigID;

		[SerializeField]
		protected Sprite image;

		[SerializeField]
		[I2.Loc.TermsPopup()]
		protected string title;


		public string TournamentConfigID { get { return tournamentConfigID; } }
		public Sprite Image { get { return image; } }
		public string Title { get { return I2.Loc.ScriptLocalization.Get(title); } }


		/// <summary>
		/// Leaves the ID null.
		/// </summary>
		public TournamentConfigData(string title, Sprite image)
		{
			this.title = title;
			this.image = image;
		}

		internal TournamentConfigData(string tournamentConfigID, string title, Sprite image)
		{
			this.tournamentConfigID = tournamentConfigID;
			this.title = title;
			this.image = image;
		}
	}

	public class TournamentConfigID
	{
		public const string NONE = "NONE";
	}
}
