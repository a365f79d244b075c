using UnityEngine;

namespace Telrotra.Utils.Audio
{
    /// <summary>
    /// One audio channel: plays one command at a time on the AudioSource of its GameObject,
    /// shaping the volume by the command's envelope and moving with the command's
    /// FollowTransform. A player is busy from Play until its sound has ended or been stopped,
    /// paused time included.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class AudioPlayer : MonoBehaviour
    {
        private AudioSource audioSource;
        private IPlayCommand command;
        private DAHDSR envelope;
        private Transform followTransform;

        private bool active;
        private bool sourceStarted;
        private bool paused;
        private float pausedAt;
        /// <summary>
        /// Seconds since Play, not counting paused time.
        /// </summary>
        private float elapsed;

        private bool releasing;
        private float releaseStart;
        private float releaseTime;
        private float levelAtRelease;

        private bool hasFallbackPosition;
        private Vector3 fallbackPosition;
        private Quaternion fallbackRotation = Quaternion.identity;

        public bool IsPlaying => active && !paused;

        /// <summary>
        /// True when the player can take a new command.
        /// </summary>
        public bool IsFree => !active;

        public float Length => AudioSource.clip != null ? AudioSource.clip.length : 0f;

        /// <summary>
        /// Seconds until the sound reaches the end of its clip (the end of the current loop for a
        /// looping sound), delay included.
        /// </summary>
        public float RemainingInLoop
        {
            get
            {
                if (!active)
                {
                    return 0f;
                }
                if (!sourceStarted)
                {
                    return Mathf.Max(0f, envelope.Delay - elapsed) + Length;
                }
                return Mathf.Max(0f, Length - AudioSource.time);
            }
        }

        private AudioSource AudioSource
        {
            get
            {
                if (audioSource == null)
                {
                    audioSource = GetComponent<AudioSource>();
                }
                return audioSource;
            }
        }

        public void Play(IPlayCommand playCommand)
        {
            AudioSource.Stop();

            command = playCommand;
            envelope = playCommand.VolumeEnvelope ?? new DAHDSR();
            followTransform = playCommand.FollowTransform;

            AudioSource.clip = playCommand.Clip;
            AudioSource.loop = playCommand.Loop;
            AudioSource.pitch = playCommand.Pitch;

            elapsed = 0f;
            paused = false;
            releasing = false;
            sourceStarted = false;
            // Without a clip there is nothing to play, and the channel stays free.
            active = playCommand.Clip != null;
            if (!active)
            {
                return;
            }

            FollowTarget();
            ApplyVolume();
            if (envelope.Delay <= 0f)
            {
                StartSource();
            }
        }

        /// <summary>
        /// Stops with the release of the playing command's envelope.
        /// </summary>
        public void Stop()
        {
            Stop(envelope != null ? envelope.Release : 0f);
        }

        /// <summary>
        /// Fades the sound out over fadeTime seconds; 0 cuts it at once.
        /// </summary>
        public void Stop(float fadeTime)
        {
            if (!active)
            {
                return;
            }

            if (fadeTime <= 0f || !sourceStarted || paused)
            {
                Finish();
                return;
            }

            levelAtRelease = CurrentLevel();
            releasing = true;
            releaseStart = elapsed;
            releaseTime = fadeTime;
        }

        /// <summary>
        /// Lets a looping sound end at the end of its current loop.
        /// </summary>
        public void FinishLoop()
        {
            AudioSource.loop = false;
        }

        public void Pause()
        {
            if (!active || paused)
            {
                return;
            }

            paused = true;
            if (sourceStarted)
            {
                pausedAt = AudioSource.time;
                AudioSource.Pause();
            }
        }

        public void Unpause()
        {
            if (!active || !paused)
            {
                return;
            }

            paused = false;
            if (sourceStarted)
            {
                AudioSource.Play();
                AudioSource.time = pausedAt;
            }
        }

        /// <summary>
        /// Where the sound stays once the object it follows is gone, or when it follows none.
        /// </summary>
        public void SetFallbackPosition(Vector3 position, Quaternion rotation)
        {
            hasFallbackPosition = true;
            fallbackPosition = position;
            fallbackRotation = rotation;
            FollowTarget();
        }

        private void Update()
        {
            if (!active || paused)
            {
                return;
            }

            elapsed += Time.unscaledDeltaTime;
            if (!sourceStarted && elapsed >= envelope.Delay)
            {
                StartSource();
            }

            FollowTarget();

            if (releasing && elapsed - releaseStart >= releaseTime)
            {
                Finish();
                return;
            }

            // A clip that is not looping has ended by itself.
            if (sourceStarted && !AudioSource.isPlaying)
            {
                Finish();
                return;
            }

            ApplyVolume();
        }

        private void StartSource()
        {
            sourceStarted = true;
            AudioSource.Play();
            ApplyVolume();
        }

        private float CurrentLevel()
        {
            if (releasing)
            {
                return DAHDSR.EvaluateRelease(levelAtRelease, elapsed - releaseStart, releaseTime);
            }
            return envelope.Evaluate(elapsed);
        }

        private void ApplyVolume()
        {
            AudioSource.volume = command.Volume * CurrentLevel();
        }

        private void FollowTarget()
        {
            if (followTransform != null)
            {
                transform.position = followTransform.position;
                transform.rotation = followTransform.rotation;
            }
            else if (hasFallbackPosition)
            {
                transform.position = fallbackPosition;
                transform.rotation = fallbackRotation;
            }
        }

        private void Finish()
        {
            AudioSource.Stop();
            active = false;
            sourceStarted = false;
            paused = false;
            releasing = false;
            command = null;
            followTransform = null;
            hasFallbackPosition = false;
        }
    }
}
