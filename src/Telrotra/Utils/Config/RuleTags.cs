/*
 * Declares rule tag names as public constants and collects them by reflection.
 */
using System.Collections.Generic;

namespace Telrotra.Utils.Config
{
	public class RuleTags
	{
		public const string TRANSACTION = "transaction";

		public static string[] GetAllTags()
		{
			var tags = new List<string>();

			// Constants are literal fields, so each tag added as a public const string is returned
			// without editing this method.
			foreach(var field in typeof(RuleTags).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public))
			{
				if (field.IsLiteral || field.IsInitOnly)
				{
					tags.Add((string)field.GetValue(null));
				}
			}

			return tags.ToArray();
		}
	}
}
