/*
 * Inspector entry naming an alternative sprite; the name, which defaults to "alternative", is the
 * key CommoditySpriteSettings uses to look alternatives up.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    [Serializable]
    public class CommoditySpriteAlternativeSettings
    {
        [SerializeField]
        private string name = "alternative";
        [SerializeField]
        private Sprite sprite;

        public string Name
        {
            get { return name; }
        }

        public Sprite Sprite
        {
            get { return sprite; }
        }
    }
}
