/*
 * Keeps the world bending offset and distance and writes every change to the global shader values
 * _QOffset and _Dist. The constructor applies the given animation at time zero. When a coroutine
 * service is supplied, it also starts Run, which reapplies the current animation at the timer's
 * time every frame. ApplyWorldBending swaps in an animation and time, and a null animation falls
 * back to ResetWorldBending.
 */
using System.Collections;
using UnityEngine;
using Telrotra.Utils.Services;

using Timer = Telrotra.Utils.TimeKeeping.Timer;

namespace Telrotra.Utils.WorldBending
{
    public class WorldBendingService : Services.IService
    {
        private IWorldBendingAnimation currentAnimation;

        private float currentAnimationTime;


        private Vector2 offset;
        public Vector2 Offset
        {
            // Writing the shader global here keeps materials in step with the stored value; the
            // setter is private, so changes go through the constructor, ApplyWorldBending or
            // ResetWorldBending.
            private set
            {
                Shader.SetGlobalVector("_QOffset", value);
                offset = value;
            }
            get
            {
                return offset;
            }
        }

        private float distance;
        public float Distance
        {
            private set
            {
                Shader.SetGlobalFloat("_Dist", value);
                distance = value;
            }

            get
            {
                return distance;
            }
        }

        public IWorldBendingAnimation CurrentAnimation
        {
            get { return currentAnimation; }
        }

        public float CurrentAnimationTime
        {
            get { return currentAnimationTime; }
        }

        private Timer timer;

        public WorldBendingService(IWorldBendingAnimation animationToUse, ICoroutineService coroutines = null)
        {
            // The backing fields are set directly so they hold defaults before the setters below
            // push the animation's starting values to the shaders.
            offset = Vector2.zero;
            distance = 0.0f;

            currentAnimation = animationToUse;
            currentAnimationTime = 0.0f;

            Offset = currentAnimation.GetOffset(currentAnimationTime);
            Distance = currentAnimation.GetDistance(currentAnimationTime);

            if(coroutines != null)
            {
                timer = new Timer(0.0f);
                coroutines.StartCoroutine(Run(), this, "WorldBending.Run");
            }
        }

        public void ApplyWorldBending(IWorldBendingAnimation animation, float time)
        {
            currentAnimation = animation;
            currentAnimationTime = time;

            // With no animation, both values revert to the reset state, and Run repeats that reset
            // every frame until an animation is given again.
            if(currentAnimation == null)
            {
                ResetWorldBending();
                return;
            }


            Offset = animation.GetOffset(time);
            Distance = animation.GetDistance(time);
        }

        public void ResetWorldBending()
        {
            Offset = Vector2.zero;
            // The reset state is zero offset and a distance of 100, not zero.
            Distance = 100.0f;
        }

        private IEnumerator Run()
        {
            while (true)
            {
                ApplyWorldBending(currentAnimation, timer.time);
                yield return null;
            }
        }
    }
}
