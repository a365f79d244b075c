/*
 * Moves a consumable through the scene. It keeps the object under a parent of its own, starts a
 * TweenBehaviour flight towards a destination, and plays liftoff and destroy sounds through the
 * injected GlobalEvents. Awake creates a temporary parent GameObject. GoTowards re-anchors that
 * parent at the object's current pose before tweening, so the flight starts where the object sits.
 * InjectConsumableDependencies must run before GoTowards or Dispose, because both read the
 * injected data and events. ConsumableAnimations receives the liftoff trigger, and on the tween's
 * final frame the landing trigger.
 */
using System;
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    [RequireComponent(typeof(TweenBehaviour))]
    [RequireComponent(typeof(ConsumableAnimations))]
    public class ConsumableBehaviour : MonoBehaviour, IConsumableItem
    {

        public IConsumableData ConsumableData { get; private set; }
        private TweenBehaviour tweenBehaviour;
        private GlobalEvents globalEvents;
        private Transform Parent;
        private GameObject tempParent;
        private ConsumableAnimations animations;

        public float TotalTweenDuration { get { return tweenBehaviour.TotalTweenDuration; } }

        public void Awake()
        {
            // The temporary parent starts at the object's world position, so reparenting with zero
            // offsets leaves the object where it was.
            tempParent = new GameObject("TempConsumableParent");
            tempParent.transform.position = transform.position;
            SetParentAndPosition(tempParent.transform);
            tweenBehaviour = GetComponent<TweenBehaviour>();
            animations = GetComponent<ConsumableAnimations>();
        }

        public void InjectConsumableDependencies(GlobalEvents globalEvents, IConsumableData context)
        {
            this.globalEvents = globalEvents;
            this.ConsumableData = context;
        }

        public void OnDestroy()
        {
            // Passing false drops the running tween without jumping to its end pose and without
            // running its callbacks.
            tweenBehaviour.ForceComplete(false);
            if (tempParent != null)
            {
                Destroy(tempParent);
            }
            Destroy(gameObject);
        }
        public void SetParentAndPosition(Transform parent)
        {
            SetParentAndPosition(parent, Vector3.zero, Quaternion.identity);
        }

        public void SetParentAndPosition(Transform parent, Vector3 positionalOffset, Quaternion rotationalOffset)
        {
            // A null parent means detach: the temporary parent is moved onto the object's current
            // pose, so zero local offsets keep the object visually in place.
            if (parent == null)
            {
                tempParent.transform.position = transform.position;
                tempParent.transform.rotation = transform.rotation;
                parent = tempParent.transform;
            }

            this.Parent = parent;
            transform.SetParent(parent);
            transform.localPosition = positionalOffset;
            transform.localRotation = rotationalOffset;
        }

        public void GoTowards(Transform b, TweenDestinationType destinationType, string tag, Action callback = null, bool alsoTweenRotation = false)
        {
            SetParentAndPosition(null);
            // The temporary parent is the tween's start anchor and this object is the one being
            // moved; the inventory scale becomes the target scale.
            tweenBehaviour.DoTween(Parent, b, tag, null, callback, ConsumableData.ScaleInInventory, alsoTweenRotation);
            // A timestamp of 0 seconds remaining fires on the frame the tween finishes, which
            // triggers the landing animation for the destination.
            this.tweenBehaviour.AddCallback(new TweenCallback(0f, delegate() { animations.Land(destinationType); }));
            globalEvents.Invoke<AudioEvent>(new AudioEvent("PLAY", ConsumableData.AudioOnLiftoff, gameObject));
            animations.StartFlying();
        }

        public void AddTweenCallback(float RemainingTime, Action callback)
        {
            tweenBehaviour.AddCallback(new TweenCallback(RemainingTime, callback));
        }

        public void Dispose(bool playAudio = true)
        {
            if (playAudio)
            {
                globalEvents.Invoke<AudioEvent>(new AudioEvent("PLAY", ConsumableData.AudioOnDestroyed, gameObject));
            }
            Destroy(gameObject);
            Destroy(tempParent);
        }

        public void Destroy()
        {
            if (this != null && this != null && gameObject != null && gameObject != null)
            {
                Destroy(gameObject);
            }
            DestroyImmediate(this);
        }
    }
}
