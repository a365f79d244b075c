/*
 * Serializable pairing of a sprite with the URL it stands for. It is editable inside assets
 * through private serialized fields and read-only afterwards.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Downloads
{
	[Serializable]
    public class CachedWebImage
    {
        [SerializeField] Sprite sprite;
        public Sprite Sprite { get { return sprite; } }

        [SerializeField] string url;
        public string URL { get { return url; } }

        public CachedWebImage(Sprite sprite, string url)
        {
            this.sprite = sprite;
            this.url = url;
        }
    }
}
