/*
 * An asset holding PopupConfiguration entries; Configuration returns the serialized array itself,
 * typed as IPopupConfiguration[] through array covariance.
 */
using System;
using Telrotra.Utils.Config;
using Telrotra.Utils.Pooling;
using Telrotra.Utils.Services;
using UnityEngine;
using UnityEngine.Assertions;

namespace Telrotra.Utils.Flow
{
    [Serializable]
    public class PopupConfigurationLibrary : ScriptableObject, IConfigData, IPopupConfigurationLibrary, IService
    {
        [SerializeField] private PopupConfiguration[] configuration = default;

        public IPopupConfiguration[] Configuration => configuration;
    }
}
