/*
 * Creates each option type on first request and caches it by type, so later Get calls return the
 * same instance. Saved options are built with the service's data container and LocalDataManager;
 * other options need a parameterless constructor.
 */
using System;
using System.Collections.Generic;
using Telrotra.Utils.Data;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Options
{
	public class OptionService : IService
	{
		public Dictionary<Type, Option> options = new Dictionary<Type, Option>();
		private LocalDataManager localDataManager;
		private IDataContainer data;

		public OptionService(IDataContainer data, LocalDataManager localDataManager)
		{
			this.localDataManager = localDataManager;
			this.data = data;
		}

		public T Get<T>() where T : Option
		{
			// The cast holds because each cached entry is stored under its own concrete type.
			return (T)GetOption(typeof(T));
		}

		private Option GetOption(Type optionType)
		{
			Option option = null;
			// Abstract types, interfaces and types not derived from Option are rejected before any
			// lookup or creation.
			if (!IsValidOptionType(optionType))
			{
				throw new ArgumentException(string.Format("{0} is not a valid option type.", optionType.Name), "optionType");
			}
			if (!options.TryGetValue(optionType, out option))
			{
				// Types carrying the SavedOption marker get the two-argument constructor;
				// Activator throws if a type lacks the constructor it is called with.
				if (typeof(SavedOption).IsAssignableFrom(optionType))
				{
					option = (Option)Activator.CreateInstance(optionType, data, localDataManager);
				}
				else
				{
					option = (Option)Activator.CreateInstance(optionType);
				}
				options.Add(optionType, option);
			}
			return option;
		}

		private bool IsValidOptionType(Type type)
		{
			return !type.IsAbstract && !type.IsInterface && typeof(Option).IsAssignableFrom(type);
		}
	}
}
