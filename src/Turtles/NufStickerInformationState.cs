/*
 * Sticker information NUF state that can start only after COUPON_STATE has completed and is never
 * set startable directly. It adds nothing to the base behavior, so it completes only when
 * something calls ForceCompletion, such as StickerInformationPopupScreen on the state named
 * "STICKER_INFORMATION_STATE".
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;
using Telrotra.Utils.Flow;
using Telrotra.Utils.NUF;
using UnityEngine;

namespace Turtles
{
    public class NufStickerInformationState : NUFBaseState
    {
        public override string StateType { get { return "STICKER_INFORMATION_STATE"; } }

        public override bool CanStart { get { return base.CanStart && nufService.GetState("COUPON_STATE").HasBeenCompleted; } }
        public override bool CanSetStartable { get { return false; } }

        public NufStickerInformationState(LocalDataManager localDataManager, NUFScopedService nufService) : base(localDataManager, nufService)
        {
        }

        public override void Start()
        {
            base.Start();

            if (!Application.isPlaying)
                return;
        }

        public override void Stop()
        {
            base.Stop();

            if (!Application.isPlaying)
                return;
        }

        public override void ResetCompletion()
        {
            base.ResetCompletion();
        }

        public override void Update()
        {
            base.Update();
        }

        public override void ForceCompletion()
        {
            base.ForceCompletion();
            // Completion is followed by Stop, so the state ends as soon as it is marked complete.
            Stop();
        }
    }
}
