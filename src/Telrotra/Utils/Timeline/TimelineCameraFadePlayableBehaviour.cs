using System;
using UnityEngine;
using UnityEngine.Playables;
using Telrotra.Utils.CameraControl;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Timeline
{
    /// <summary>
    /// Fades the cameras from the clip's start colour to its end colour over the clip's duration.
    /// </summary>
    [Serializable]
    public class TimelineCameraFadePlayableBehaviour : PlayableBehaviour
    {
        private Color fromColor;
        private Color toColor;
        private bool alsoFadeUI;

        public void Initialize(Color fromColor, Color toColor, bool alsoFadeUI)
        {
            this.fromColor = fromColor;
            this.toColor = toColor;
            this.alsoFadeUI = alsoFadeUI;
        }

        public override void OnBehaviourPlay(Playable playable, FrameData info)
        {
            // Editor preview leaves the cameras alone.
            if (!Application.isPlaying)
            {
                return;
            }

            var fader = GlobalServiceLocator.Instance.Get<CameraFaderService>();
            // The overlay renderer draws on its own camera above the others, so the UI is covered
            // too.
            if (alsoFadeUI && !(fader.CameraColorRenderer is ExtraCameraColorRenderer))
            {
                fader.ChangeCameraColorRenderer(new ExtraCameraColorRenderer());
            }
            fader.AddFade(toColor, fromColor, (float)playable.GetDuration(), this);
        }
    }
}
