/*
 * Collects error objects for one outcome and defines the event and popup settings built around
 * them. ErrorData wraps a list of ErrorObject that callers append to, filter by type and join into
 * one message string. ErrorEvent carries a TransactionResult so it can be dispatched as an IEvent.
 * ErrorPopupConfiguration ties a set of error-type strings to a popup theme, a resolution checker
 * type name and a flow layer loaded by GUID. ErrorPopupConfigurationLibrary groups those entries
 * with a default flow layer as a ScriptableObject service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Filter;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NodeCore;
using Telrotra.Utils.Services;
using Telrotra.Utils.Store;
using UnityEngine;
using Telrotra.Utils.AssetHandling;

namespace Telrotra.Utils.ErrorHandling
{
    public class ErrorData : IEnumerable<ErrorObject>
    {
        private List<ErrorObject> errors = new List<ErrorObject>();

        public ErrorData(params ErrorObject[] errorObjects)
        {
            // A call with no arguments passes an empty array, so HasErrors starts out false.
            errors.AddRange(errorObjects);
        }

        public bool HasErrors => errors.Count > 0;

        public IEnumerator<ErrorObject> GetEnumerator() => errors.GetEnumerator();

        public IEnumerable<T> GetErrorObjectsOfType<T>() where T : class, ErrorObject
        {
            // A new list is built on each call, so errors added later do not show up in a result
            // already returned.
            var matchingErrorObjects = new List<T>();

            foreach (var errorObject in errors)
            {
                if (errorObject is T castError) matchingErrorObjects.Add(castError);
            }

            return matchingErrorObjects;
        }

        /// <summary>
        /// Returns the first match in insertion order, or null when nothing matches; the class
        /// constraint is what allows the null return.
        /// </summary>
        public T GetErrorObjectOfType<T>() where T : class, ErrorObject
        {
            foreach (var errorObject in errors)
            {
                if (errorObject is T castError) return castError;
            }

            return null;
        }

        public void AddErrorObject(ErrorObject errorObject) => errors.Add(errorObject);
        public void AddErrorObjects(params ErrorObject[] errorObjects) => errors.AddRange(errorObjects);
        public void AddErrorObjects(IEnumerable<ErrorObject> errorObjects) => errors.AddRange(errorObjects);

        public override string ToString()
        {
            // Only each object's ErrorMessage is joined; with no errors the result is an empty
            // string.
            return string.Join(", ", errors.Select(eo => eo.ErrorMessage).ToArray());
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ErrorEvent : IEvent
    {
        public TransactionResult errorData;
        public ErrorEvent(TransactionResult errorData)
        {
            this.errorData = errorData;
        }
    }
    
    [Serializable]
    public class ErrorPopupConfiguration : IPopupConfiguration
    {
        [SerializeField, ConstantTag(typeof(string), typeof(Errors))] private string[] errorTypes;
        [SerializeField, ConstantTag(typeof(string), typeof(PopupThemes))] private string themeID;
        [SerializeField, TypeFilter(typeof(IPopupErrorResolutionChecker))] private string resolutionCheckerType;
        [SerializeField, GuidResource(typeof(StateMachineData))]
        private string flowLayerResource;
        /// <summary>
        /// Returns the serialized array itself, so changes made through it alter this
        /// configuration.
        /// </summary>
        public string[] Identifiers => errorTypes;
        public string ThemeID => themeID;
        public string ResolutionCheckerType => resolutionCheckerType;
        /// <summary>
        /// Each read loads by GUID again, because nothing is cached here.
        /// </summary>
        public StateMachineData FlowLayer => flowLayerResource.LoadGUID<StateMachineData>();
    }
    
    [Serializable]
    public class ErrorPopupConfigurationLibrary : ScriptableObject, IPopupConfigurationLibrary, IService
    {
        [SerializeField, GuidResource(typeof(StateMachineData))]
        private string defaultFlowLayerResource;
        [SerializeField] private ErrorPopupConfiguration[] configuration;
        public StateMachineData DefaultFlowLayer => defaultFlowLayerResource.LoadGUID<StateMachineData>();
        /// <summary>
        /// The ErrorPopupConfiguration array is returned as IPopupConfiguration[] through array
        /// covariance.
        /// </summary>
        public IPopupConfiguration[] Configuration => configuration;
    }

}
