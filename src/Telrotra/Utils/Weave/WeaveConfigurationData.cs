/*
 * An empty ScriptableObject asset that can be registered as a service.
 */
using Telrotra.Utils.Services;
using UnityEngine;

namespace Telrotra.Utils.Weave
{
	public class WeaveConfigurationData : ScriptableObject, IService
    {

	}
}
