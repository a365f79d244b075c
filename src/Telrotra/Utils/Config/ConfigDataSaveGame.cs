/*
 * Unity asset holding a hash key string that is set in the inspector and read through the
 * read-only DataHashKey property.
 */
using Telrotra.Utils.Server;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Config
{
	public class ConfigDataSaveGame : ScriptableObject, IConfigData, IService
	{
		[SerializeField]
		string dataHashKey = "replace me with a proper hash";

		public string DataHashKey
		{
			get
			{
				return this.dataHashKey;
			}
		}
	}
}
