/*
 * Lists the string identifiers for input interactions as public constants, and gathers every one
 * of them through reflection.
 */
using System.Collections.Generic;
using System.Linq;

namespace Telrotra.Utils.InputHandling
{
	public class InputInteractions
	{
		public const string DEBUG_MENU_SELECT = "DEBUG_MENU_SELECT";
		public const string DEBUG_MENU_ACTIVATE = "DEBUG_MENU_ACTIVATE";
		public const string MAIN_INTERACTION = "MAIN_INTERACTION";
		public const string MAIN_TOUCHPAD = "MAIN_TOUCHPAD";
		public const string MENU = "MENU";
		public const string BACK = "BACK";

		/// <summary>
		/// Only public static literal fields are collected, meaning the consts. Every const must be
		/// a string, or the cast throws InvalidCastException. The order of the result follows
		/// reflection order.
		/// </summary>
		public static string[] GetAllIds()
		{
			List<string> values = new List<string>();
			var fields = typeof(InputInteractions).GetFields(System.Reflection.BindingFlags.Static |
			                                                 System.Reflection.BindingFlags.Public);
			foreach(var field in fields)
			{
				if (field.IsLiteral)
				{
					values.Add((string)field.GetValue(null));
				}
			}

			return values.ToArray();
		}
	}
}
