/*
 * ScriptableObject holding bundle identifier, version and version code strings, saved with the
 * asset and editable through public setters.
 */
using UnityEngine;
using System;

namespace Telrotra.Utils.Version
{
	public class VersionAsset : ScriptableObject
	{
		[Header("Automatically set at build-time")]

		[SerializeField]
		private string bundleIdentifier;

		[Header("Automatically set at build-time")]

		[SerializeField]
		private string bundleVersion;

		[Header("Automatically set at build-time")]

		[SerializeField]
		private string bundleVersionCode;


		public string BundleIdentifier
		{
			get
			{
				return bundleIdentifier;
			}

			set
			{
				bundleIdentifier = value;
			}
		}

		public string BundleVersion
		{
			get
			{
				return bundleVersion;
			}

			set
			{
				bundleVersion = value;
			}
		}

		public string BundleVersionCode
		{
			get
			{
				return bundleVersionCode;
			}

			set
			{
				bundleVersionCode = value;
			}
		}


		/// <summary>
		/// Private so other code cannot call new; instances come from Unity, for example through
		/// ScriptableObject.CreateInstance or a loaded asset.
		/// </summary>
		private VersionAsset()
		{
		}


		/// <summary>
		/// Prints all three fields, with any null value shown as blank.
		/// </summary>
		public override string ToString()
		{
            return $"[VersionAsset: bundleIdentifier={bundleIdentifier}, bundleVersion={bundleVersion}, bundleVersionCode={bundleVersionCode}]";
		}

	}
}
