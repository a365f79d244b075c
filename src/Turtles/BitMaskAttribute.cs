/*
 * Empty PropertyAttribute marker with no data that only tags serialized fields.
 */
using UnityEngine;
using Telrotra.Utils.Entities;

namespace Turtles {
	public class BitMaskAttribute : PropertyAttribute
	{
	}
}
