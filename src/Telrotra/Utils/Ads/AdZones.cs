/*
 * Lists the ad zone names by reflecting over AdZones' own public static fields. NONE is currently
 * the only zone.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Telrotra.Utils.Ads
{
	public class AdZones
	{
		public const string NONE = "NONE";

		public static List<string> GetAvailableTypes()
		{
			List<string> reservedTypeValues = new List<string>();
			List<FieldInfo> fields = new List<FieldInfo>(typeof(AdZones).GetFields(BindingFlags.Public | BindingFlags.Static));
			foreach (FieldInfo field in fields)
			{
				// Only const fields pass this test, so static readonly fields are skipped. The
				// cast assumes that every const holds a string.
				if (field.IsLiteral)
				{
					reservedTypeValues.Add((string)field.GetValue(null));
				}
			}
			return reservedTypeValues;
		}
	}
}
