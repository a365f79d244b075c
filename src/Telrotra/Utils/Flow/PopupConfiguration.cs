/*
 * A serializable inspector entry that maps popup identifiers and a theme to a flow-layer state
 * machine asset; PopupService searches these entries when showing a dialog.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.AssetHandling;
using Telrotra.Utils.Config;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Services;
using UnityEngine;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.NodeCore;

namespace Telrotra.Utils.Flow
{
    [Serializable]
    public class PopupConfiguration : IPopupConfiguration
    {
        [SerializeField]
        [ConstantTag(typeof(string), typeof(Popups))]
        private string[] popups = default;

        [SerializeField]
        [ConstantTag(typeof(string), typeof(PopupThemes))]
        private string themeID = default;

        [SerializeField]
        [GuidResource(typeof(StateMachineData))]
        private string flowLayerResource = default;

        public string[] Identifiers => popups;
        public string ThemeID => themeID;
        /// <summary>
        /// Resolves the asset from its GUID on every access; PopupService's constructor reads it
        /// once per entry to reject null layers.
        /// </summary>
        public StateMachineData FlowLayer => flowLayerResource.LoadGUID<StateMachineData>();
    }
}
