using UnityEngine;

namespace Telrotra.Utils.Actors
{
	public static class TransformResetExtensions
	{
		/// <summary>
		/// Puts the transform at no offset and rotation, with unit scale: relative to its parent,
		/// or with worldSpace relative to the world.
		/// </summary>
		public static void Reset(this Transform transform, bool worldSpace)
		{
			if (worldSpace)
			{
				transform.position = Vector3.zero;
				transform.rotation = Quaternion.identity;
			}
			else
			{
				transform.localPosition = Vector3.zero;
				transform.localRotation = Quaternion.identity;
			}
			transform.localScale = Vector3.one;
		}
	}
}
