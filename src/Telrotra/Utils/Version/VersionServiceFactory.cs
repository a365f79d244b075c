/*
 * Loads the version asset from Resources and wraps it in a VersionService.
 */
using System;
using UnityEngine;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Version
{
	public class VersionServiceFactory : IServiceFactory<VersionService>
	{
		// Constants
		private const string ASSET_PATH = "Build/Version";


		public VersionService Construct(IDependencyInjector serviceLocator)
		{
			VersionAsset asset = UnityEngine.Resources.Load<VersionAsset>(ASSET_PATH);

			// Throws rather than returning a service with a null asset, because the VersionService
			// constructor reads the asset at once.
			if (asset == null)
			{
				throw new Exception(string.Format("[VersionServiceFactory] Unable to find the versionasset at path: '{0}'", ASSET_PATH));
			}

			return new VersionService(asset);
		}

	}
}
