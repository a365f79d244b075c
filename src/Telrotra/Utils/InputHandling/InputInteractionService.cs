/*
 * Builds one interaction for each map in the mapping library at construction, keyed by the map's
 * identifier. Each interaction is created by reflection from the map's interaction type, with
 * controller GUIDs resolved to types and paired with byte values. GetInteraction looks up an
 * interaction by id and checks its type, and Dispose disposes every interaction that supports it.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.InputHandling
{
	public class InputInteractionService : IService, IDisposable
	{
		private Dictionary<string, IInputInteraction> interactions = new Dictionary<string, IInputInteraction>();
		
		#region Constructor
		public InputInteractionService(InputMappingLibrary inputMappingLibrary, InputService inputService, UnityCallbackService callbackService)
		{
			interactions = new Dictionary<string, IInputInteraction>();
			
			foreach (InputMappingLibrary.Map map in inputMappingLibrary.Mappings)
			{
				List<KeyValuePair<Type, byte>> mappings = new List<KeyValuePair<Type, byte>>();
				foreach (InputMappingLibrary.MapData data in map.MapData)
				{
					// Each entry pairs a controller type resolved from its GUID with the byte
					// later passed to GetInteractable.
					mappings.Add(new KeyValuePair<Type, byte>(GuidDatabaseManager.Instance.MapGUIDToType(data.ControllerGUID), data.EnumValue));
				}
				// The interaction type needs a constructor taking (string, InputService,
				// UnityCallbackService, List) in this order.
				IInputInteraction interaction = (IInputInteraction)Activator.CreateInstance(map.InteractionType, map.Identifier, inputService, callbackService, mappings);
				// A repeated identifier makes Add throw.
				interactions.Add(map.Identifier, interaction);
			}
		}

		public void Dispose()
		{
			foreach (KeyValuePair<string, IInputInteraction> entry in interactions)
			{
				IDisposable disposable = entry.Value as IDisposable;
				// Interactions that are not IDisposable are skipped.
				disposable?.Dispose();
			}
		}
		#endregion

		#region API
		public T GetInteraction<T>(string identifier) where T : IInputInteraction
		{
			if (String.IsNullOrEmpty(identifier))
			{
				throw new ArgumentNullException("identifier cannot be null or empty");
			}
			if (interactions.ContainsKey(identifier) == false)
			{
				LogUtil.Error("[Input]", this, "Could not find interaction with id " + identifier);
				// A missing id is logged and returns default, which is null for an interface type.
				return default(T);
			}
			// A type mismatch is logged and returns default instead of throwing.
			if (interactions[identifier] is T == false)
			{
				LogUtil.Error("[Input]", this, "Attempted to cast interaction " + identifier + " to type " + typeof(T).Name + " but it was type " + interactions[identifier].GetType().Name);
				return default(T);
			}
			return (T)interactions[identifier];
		}
		#endregion
	}
}
