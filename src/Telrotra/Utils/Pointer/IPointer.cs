/*
 * Declares a pointer tied to a controller and a transform, identified by a string tag and an
 * integer GUID, whose hit result is given through SetHit; SetHit is its only member that takes
 * input.
 */
using Telrotra.Utils.InputHandling;
using UnityEngine;

namespace Telrotra.Utils.Pointer {

    public static class PointerTags {
        public const string GENERIC = "Generic";
    }

    public interface IPointer {

        IController Controller { get; }
        Transform Transform { get; }
        PointerHit Hit { get; }
        string Tag { get; }
        int GUID { get; }
        void SetHit(PointerHit hit);
    }
}
