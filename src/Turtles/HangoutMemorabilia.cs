/*
 * Holds the data for one hangout item: an identifier that tells items apart, a localized display
 * name, a price and images, and camera-focus options read by
 * HangoutCustomizable.GetFocusedTargetData.
 */
using UnityEngine;
using Telrotra.Utils.Attributes;
using I2.Loc;

namespace Turtles
{
    public class HangoutMemorabilia : MonoBehaviour
    {
        [SerializeField]
        [UniqueIdentifier]
        private string identifier;
        [SerializeField]
        private string name;
        [SerializeField]
        private int price;
        [SerializeField]
        private Sprite image;
        [SerializeField]
        private Sprite unknownImage;
		[SerializeField]
		private bool cameraFocusIgnoresChildren;
		[SerializeField]
		private float extraVerticalRotationZoomOffset;

		public string Identifier
        {
            get { return identifier; }
        }

        public string Name
        {
            // A set name is treated as a localization term and looked up through
            // ScriptLocalization; an empty one falls back to the GameObject's name.
            get { return !string.IsNullOrEmpty(name) ? ScriptLocalization.Get(name) : gameObject.name; }
        }

        public int Price
        {
            get { return price; }
        }

        public Sprite Image
        {
            get { return image; }
        }

        public Sprite UnknownImage
        {
            get { return unknownImage; }
        }

		public bool CameraFocusIgnoresChildren => cameraFocusIgnoresChildren;
		public float ExtraVerticalRotationZoomOffset => extraVerticalRotationZoomOffset;
	}
}
