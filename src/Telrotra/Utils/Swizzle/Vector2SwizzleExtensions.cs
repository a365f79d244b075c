/*
 * Swizzle extensions for Vector2: each letter of a method name picks the input component copied
 * into that output position, and o stands for zero. Two-letter names return a Vector2 and
 * three-letter names return a Vector3; for example, new Vector2(3, 7).yxx() gives (7, 3, 3) and
 * .ox() gives (0, 3).
 */
namespace Telrotra.Utils.Swizzle {

	using UnityEngine;

	public static class Vector2SwizzleExtensions {

		public static Vector2 xy(this Vector2 orig) {
			return new Vector2(orig.x, orig.y);
		}

		public static Vector2 xx(this Vector2 orig) {
			return new Vector2(orig.x, orig.x);
		}

		public static Vector2 xo(this Vector2 orig) {
			return new Vector2(orig.x, 0);
		}

		public static Vector2 oy(this Vector2 orig) {
			return new Vector2(0, orig.y);
		}

		public static Vector2 yo(this Vector2 orig) {
			return new Vector2(orig.y, 0);
		}

		public static Vector2 ox(this Vector2 orig) {
			return new Vector2(0, orig.x);
		}

		public static Vector2 yy(this Vector2 orig) {
			return new Vector2(orig.y, orig.y);
		}

		public static Vector2 yx(this Vector2 orig) {
			return new Vector2(orig.y, orig.x);
		}

		public static Vector3 xxx(this Vector2 orig) {
			return new Vector3(orig.x, orig.x, orig.x);
		}

		public static Vector3 xyy(this Vector2 orig) {
			return new Vector3(orig.x, orig.y, orig.y);
		}

		public static Vector3 xxy(this Vector2 orig) {
			return new Vector3(orig.x, orig.x, orig.y);
		}

		public static Vector3 xyx(this Vector2 orig) {
			return new Vector3(orig.x, orig.y, orig.x);
		}
		public static Vector3 yyy(this Vector2 orig) {
			return new Vector3(orig.y, orig.y, orig.y);
		}

		public static Vector3 yxx(this Vector2 orig) {
			return new Vector3(orig.y, orig.x, orig.x);
		}

		public static Vector3 yxy(this Vector2 orig) {
			return new Vector3(orig.y, orig.x, orig.y);
		}

		public static Vector3 yyx(this Vector2 orig) {
			return new Vector3(orig.y, orig.y, orig.x);
		}

		/// <summary>
		/// The only three-component swizzle with a zero; it places the vector in the z = 0 plane,
		/// so (3, 7) becomes (3, 7, 0).
		/// </summary>
		public static Vector3 xyo(this Vector2 orig) {
			return new Vector3(orig.x, orig.y, 0);
		}


	}


}
