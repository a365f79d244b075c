/*
 * Exposes the version asset's values and a display string built from them.
 */
using System;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Version
{
	public class VersionService : IService
	{
		private readonly VersionAsset asset;
		private readonly string formattedVersion;


		public string BundleIdentifier
		{
			get { return this.asset.BundleIdentifier; }
		}

		public string BundleVersion
		{
			get { return this.asset.BundleVersion; }
		}

		public string BundleVersionCode
		{
			get { return this.asset.BundleVersionCode; }
		}

		public string FormattedVersion
		{
			get { return formattedVersion; }
		}


		public VersionService(VersionAsset asset)
		{
			this.asset = asset;

            // Built once here: a version of "1.2" and a code of "45" give "v1.2 #45", and later
            // asset edits do not change it.
            this.formattedVersion = "v" + asset.BundleVersion + " #" + asset.BundleVersionCode;
        }

	}
}
