/*
 * Links animation events on a character to the shared AnimationActionLibrary. Each spawn event is
 * looked up by its string parameter, and the matching entry is performed against this object's
 * bone lookup.
 */
using UnityEngine;

using Telrotra.Utils.Animations;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Services;

namespace Turtles.AnimActionSystem {
    public class MecanimActionReciever : MonoBehaviour {
        MecanimAnimationEvents events;
        BoneTypeLookup lookup;
        AnimationActionLibrary library;

        public void Start () {
            this.events = GetComponentInChildren<MecanimAnimationEvents>();
            // If no event component exists in the children, one is added to this GameObject.
            if (!this.events) {
                this.events = gameObject.AddComponent<MecanimAnimationEvents>();
            }

            this.lookup = new BoneTypeLookup(this);

            this.library = GlobalServiceLocator.Instance.Get<AnimationActionLibrary>();
            events.AnimationSpawnEvent += Events_AnimationSpawnEvent;
        }

        private void Events_AnimationSpawnEvent (AnimationEvent e, Animator a) {
            // An unknown name makes Resolve return null, so the null-conditional skips Perform.
            this.library.Resolve(e.stringParameter)?.Perform(this.lookup);
        }
    }
}
