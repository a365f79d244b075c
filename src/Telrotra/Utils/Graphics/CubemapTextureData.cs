/*
 * A ScriptableObject asset stores six strings, one per cube face, and exposes each through a
 * read-only property; nothing here writes them, so their values come only from serialized asset
 * data.
 */
using UnityEngine;
using Telrotra.Utils.AssetHandling;

namespace Telrotra.Utils.Graphics
{
    public class CubemapTextureData : ScriptableObject
    {
        /// <summary>
        /// Each face is kept as a string marked GuidResource for Texture, not as a Texture
        /// reference, so callers receive only the string.
        /// </summary>
        [SerializeField, GuidResource(typeof(Texture))]
        private string front;
        public string Front { get => front; }
        
        [SerializeField, GuidResource(typeof(Texture))]
        private string back;
        public string Back { get => back; }
        
        [SerializeField, GuidResource(typeof(Texture))]
        private string left;
        public string Left { get => left; }
        
        [SerializeField, GuidResource(typeof(Texture))]
        private string right;
        public string Right { get => right; }
        
        [SerializeField, GuidResource(typeof(Texture))]
        private string top;
        public string Top { get => top; }
        
        [SerializeField, GuidResource(typeof(Texture))]
        private string bottom;
        public string Bottom { get => bottom; }
    }
}
