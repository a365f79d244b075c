using System;
using Telrotra.Utils.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Telrotra.Utils.CameraControl
{
	/// <summary>
	/// Spawns the plug-in prefab named after the concrete class, Resources "Plugins/&lt;class
	/// name&gt;", when the service is bootstrapped, and keeps it across scene loads until the
	/// service is disposed. A build that ships no such prefab for its platform spawns nothing.
	/// </summary>
	public abstract class PluginLoaderService : IBootstrapService, IDisposable
	{
		private const string PLUGIN_FOLDER = "Plugins";

		/// <summary>
		/// The spawned plug-in, or null when none ships.
		/// </summary>
		private GameObject plugin;

		protected PluginLoaderService()
		{
			GameObject prefab = Resources.Load<GameObject>(PLUGIN_FOLDER + "/" + GetType().Name);
			if (prefab == null)
			{
				return;
			}

			plugin = Object.Instantiate(prefab);
			plugin.name = prefab.name;
			Object.DontDestroyOnLoad(plugin);
		}

		public void Dispose()
		{
			if (plugin != null)
			{
				Object.Destroy(plugin);
			}
			plugin = null;
		}
	}
}
