using System;

namespace Telrotra.Utils.Serialization
{
	/// <summary>
	/// Tags a data field so that the custom data drawers listing the tag draw its entries.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class DataTagAttribute : Attribute
	{
		public readonly string Tag;

		public DataTagAttribute(string tag)
		{
			Tag = tag;
		}
	}
}
