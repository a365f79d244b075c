/*
 * Holds a sprite and a string together; the setters are private, so the values come from the
 * constructor.
 */
using UnityEngine;

namespace Telrotra.Utils.Misc
{
    public struct SpriteStringPair
    {
		public Sprite Sprite { get; private set; }
		public string String { get; private set; }

		public SpriteStringPair(Sprite sprite, string @string)
		{
			Sprite = sprite;
			String = @string;
		}
	}
}
