using UnityEngine;

namespace Telrotra.Utils.Misc
{
	public static class Imaging
	{
		/// <summary>
		/// Sets the material's main colour, the "_Color" property that Unity's shaders tint with.
		/// </summary>
		public static void SetColor(Material material, Color color)
		{
			material.SetColor("_Color", color);
		}
	}
}
