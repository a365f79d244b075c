/*
 * Stores per-application settings serialized by Unity and exposes them through read-only
 * properties. Identifiers, the banner URL and the game URIs are returned exactly as stored. The
 * name and store links are localization terms, resolved through ScriptLocalization on each read,
 * and the icon is loaded from a stored asset GUID on each read. Nothing is cached, so every
 * property call repeats its lookup.
 */
using System;

using Telrotra.Utils.Extensions;
using Telrotra.Utils.AssetHandling;

using UnityEngine;
using UnityEngine.UI;

using I2.Loc;

namespace Telrotra.Utils.Weave
{
    [Serializable]
    public class ApplicationData
    {
        [SerializeField]
        private string appID = null;
        public string AppID
        {
            get
            {
                return appID;
            }
        }

        [SerializeField]
        [TermsPopup]
        private string appName = null;
        public string AppName
        {
            get
            {
                return ScriptLocalization.Get(appName);
            }
        }

        [SerializeField]
        [GuidResource(typeof(Sprite))]
        private string appIconResource = null;
        public Sprite AppIcon
        {
            get
            {
                return appIconResource.LoadGUID<Sprite>();
            }
        }

        [SerializeField]
        private string appBannerURL = null;
        public string AppBannerURL
        {
            get
            {
                return appBannerURL;
            }
        }

        /// <summary>
        /// Returned as stored, so an unassigned URI comes back null, unlike the store links.
        /// </summary>
        [SerializeField]
        private string iOSGameURI = null;
        public string IOSGameURI
        {
            get
            {
                return iOSGameURI;
            }
        }

        [SerializeField]
        private string androidGameURI = null;
        public string AndroidGameURI
        {
            get
            {
                return androidGameURI;
            }
        }

        [SerializeField]
        [TermsPopup]
        private string iOSGameAppStoreLink = null;

        public string IOSGameAppStoreLink
        {
            get
            {
                // A null or empty term skips the lookup and yields an empty string, so callers get
                // "" rather than null when no store link is set.
                if (!string.IsNullOrEmpty(iOSGameAppStoreLink))
                {
                    return ScriptLocalization.Get(iOSGameAppStoreLink);
                }
                return "";
            }
        }

        [SerializeField]
        [TermsPopup]
        private string androidGameAppStoreLink = null;

        public string AndroidGameAppStoreLink
        {
            get
            {
                // Same rule as the iOS link: a null or empty term gives "".
                if (!string.IsNullOrEmpty(androidGameAppStoreLink))
                {
                    return ScriptLocalization.Get(androidGameAppStoreLink);
                }
                return "";
            }
        }
    }
}
