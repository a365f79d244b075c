using System.Runtime.CompilerServices;
using Telrotra.Utils.Extensions;

namespace Telrotra.Utils.Entities
{
	/// <summary>
	/// Gets target providers from the TargetDefinition assets that [GuidResource] GUIDs name.
	/// </summary>
	public static class TargetDefinitionExtensions
	{
		// The provider each loaded definition shares; it goes with the asset.
		private static readonly ConditionalWeakTable<TargetDefinition, TargetProvider> sharedProviders = new ConditionalWeakTable<TargetDefinition, TargetProvider>();

		/// <summary>
		/// The provider the definition sets up: with shared, the one provider that every caller of
		/// that definition gets, made on the first call; otherwise a new one, which the caller
		/// disposes. Null, after logging why, when the GUID names no definition or its template
		/// cannot be instantiated.
		/// </summary>
		public static ITargetProvider GetTargetProvider(this string targetDefinitionGuid, bool shared)
		{
			TargetDefinition definition = targetDefinitionGuid.LoadGUID<TargetDefinition>();
			if (definition == null)
			{
				return null;
			}

			if (!shared)
			{
				return definition.targetProvider.Instantiate();
			}

			TargetProvider provider;
			if (!sharedProviders.TryGetValue(definition, out provider))
			{
				provider = definition.targetProvider.Instantiate();
				if (provider != null)
				{
					sharedProviders.Add(definition, provider);
				}
			}
			return provider;
		}
	}
}
