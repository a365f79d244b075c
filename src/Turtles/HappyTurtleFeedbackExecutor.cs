/*
 * Shows a feedback object above the turtle with a random phrase and its audio, and keeps it turned
 * toward the player on every update. At most one exists at a time: spawning again destroys the
 * previous one, and the object's own close event also destroys it.
 */
using System;
using Telrotra.Utils.Actors;
using Telrotra.Utils.Bones;
using Telrotra.Utils.Events;
using Telrotra.Utils.Injection;
using UnityEngine;

namespace Turtles
{
    public class HappyTurtleFeedbackExecutor : Executor, IUpdatable
    {
        private HappyTurtleFeedbackBehaviour feedback;
        private BoneTypeLookup boneTypeLookup;
        private TurtleSnackPartyInfo turtleSnackPartyInfo;
        private PlayerService playerService;
        private Transform root;
        private GlobalEvents globalEvents;

        public void InjectDependencies([InjectionIdentifier("ROOT_TRANSFORM")] Transform root, PlayerService playerService, GlobalEvents globalEvents, BoneTypeLookup boneTypeLookup, TurtleSnackPartyInfo turtleSnackPartyInfo, SnackPartyArbiterService snackPartyArbiterService)
        {
            this.boneTypeLookup = boneTypeLookup;
            this.turtleSnackPartyInfo = turtleSnackPartyInfo;
            this.playerService = playerService;
            this.root = root;
            this.globalEvents = globalEvents;
        }

        public void Update()
        {
            if (this.feedback != null)
            {
                LookAtCamera();
            }
        }

        public void SpawnFeedback()
        {
            if (this.feedback != null)
            {
                DestroyFeeback();
            }

            // Spawned at the bone's world position with the prefab's own rotation, then parented
            // with its world pose kept so it follows the bone.
            this.feedback = GameObject.Instantiate(turtleSnackPartyInfo.HappyTurtleFeedback,
                boneTypeLookup.GetBone("HappyTurtleFeedbackLocation").transform.position,
                turtleSnackPartyInfo.HappyTurtleFeedback.transform.rotation);

            this.feedback.transform.SetParent(boneTypeLookup.GetBone("HappyTurtleFeedbackLocation").transform, true);

            feedback.OnClosedEvent += DestroyFeeback;

            TurtleSnackPartyInfo.TurtlePhrase phrase = turtleSnackPartyInfo.GetRandomPhrase();
            feedback.SetTerm(phrase.Term);

            // The phrase audio is requested through the global event bus, with the turtle root as
            // the sound's source object.
            globalEvents.Invoke(new AudioEvent("PLAY", phrase.Audio, root.gameObject));
        }

        public void LookAtCamera()
        {
            if (feedback == null)
            {
                return;
            }

            Vector3 dirFromCam = playerService.PlayerActor.transform.position - feedback.transform.position;
            Vector3.Normalize(dirFromCam);

            // LookRotation points forward from the feedback toward the player; zeroing x and z
            // keeps only yaw so it stays upright, and adding 180 degrees turns its -Z side toward
            // the player.
            Vector3 eulerAngles = Quaternion.LookRotation(dirFromCam).eulerAngles;
            eulerAngles.x = 0.0f;
            eulerAngles.y = eulerAngles.y + 180.0f;
            eulerAngles.z = 0.0f;

            this.feedback.transform.rotation = Quaternion.Euler(eulerAngles);
        }

        protected void DestroyFeeback()
        {
            feedback.OnClosedEvent -= DestroyFeeback;
            GameObject.Destroy(feedback.gameObject);
            // Clearing the field stops Update from turning a destroyed object and keeps
            // SpawnFeedback from destroying it a second time.
            this.feedback = null;
        }
    }
}
