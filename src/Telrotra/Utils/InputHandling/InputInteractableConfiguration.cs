/*
 * Pairs a display name and byte ID with the interactable type T; Type is computed from the generic
 * argument rather than stored.
 */
using System;
using UnityEngine;

namespace Telrotra.Utils.InputHandling
{
    [Serializable]
    public class InputInteractableConfiguration<T> : IInputInteractableConfiguration
        where T : IInputInteractable
    {
        public byte ID { get; }
        public string Name { get; }
        public Type Type { get { return typeof(T); } }

        public InputInteractableConfiguration(string name, byte id)
        {
            Name = name;
            ID = id;
        }
    }
}
