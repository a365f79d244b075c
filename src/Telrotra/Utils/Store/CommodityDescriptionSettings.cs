/*
 * Serializable inspector entry that links a commodity identifier, chosen from a commodity
 * dropdown, to localization term keys. Name, Description and Activation look the terms up through
 * I2 Localization on each access, so they follow the current language.
 */
using I2.Loc;
using System;
using UnityEngine;

namespace Telrotra.Utils.Store
{
    [Serializable]
    public class CommodityDescriptionSettings
    {
        /// <summary>
        /// Compared with CommodityType.Identifier by the description library.
        /// </summary>
        [CommodityDropdown]
        [SerializeField]
        private string commodityName;

        [TermsPopup]
        [SerializeField]
        private string boostName;

        [TermsPopup]
        [SerializeField]
        private string description;

        [TermsPopup]
        [SerializeField]
        private string activation;

        public string CommodityName
        {
            get { return commodityName; }
        }

        public string Name
        {
            get { return ScriptLocalization.Get(boostName); }
        }

        public string Description
        {
            get { return ScriptLocalization.Get(description); }
        }

        public string Activation
        {
            get { return ScriptLocalization.Get(activation); }
        }
    }
}
