using UnityEngine;
using Telrotra.Utils.Entities;
using Telrotra.Utils.TimeKeeping;

namespace Telrotra.Utils.Misc
{
	public class TargetVelocityTracker
	{
		/// <summary>
		/// Reread on every measurement, so the tracker follows whatever the provider currently
		/// targets.
		/// </summary>
		public readonly ITargetProvider targetProvider;	// Can't assert that commponent "wants to" provide the direct transform as a target, so use the more general target provider interface.
		private IPositioned actualTarget; 				// Component that provided the transform last Update(). Need to keep track of this in case the target component thinks it found a new target.
		private Vector3 _prevPos;						// The position of the target last Update().

		// Calculate velocity once per frame, on request.
		private Timer _time = new Timer(0);
		private Vector3 _velo;                          // Actual velocity of the target last frame.
		private int _prevFrame;                         // The last frame frame velocity was evaluated. 

		public Vector3 velocity
		{
			get
			{
				Calculate();
				return _velo;
			}
		}

		public TargetVelocityTracker(ITargetProvider tgtProvider)
		{
			_velo = Vector3.zero;
			// One frame behind, so the first read in the constructing frame still calculates.
			_prevFrame = Time.frameCount - 1;

			_time = new Timer(0);
			targetProvider = tgtProvider;
			actualTarget = null;
			_prevPos = Vector3.zero;

            TrySetTarget();
		}

		private void TrySetTarget()
		{
			// On a target change, restarts from the new position, so switching gives zero velocity
			// for that sample instead of a jump.
			if (actualTarget != targetProvider.Target)
			{
				actualTarget = targetProvider.Target;
				if (actualTarget != null)
				{
					_prevPos = actualTarget.Position;
				}
			}
		}

		/// <summary>
		/// Recomputes at most once per frame. Otherwise the last value is kept. With no target,
		/// _prevFrame is left unchanged, so a later read this frame tries again.
		/// </summary>
		private void Calculate()
		{
            if (Time.frameCount != _prevFrame)    // If we haven't already run this once this frame
			{
                // Guards the division below.
                if (_time.time > 0f)                   // If sufficient time has passed to measure velocity
                {
                    TrySetTarget();
                    if (actualTarget != null)
                    {
                        // Example: moved 0.5 units while _time.time is 0.02, giving 25 units per
                        // second.
                        _velo = (actualTarget.Position - _prevPos) / _time.time;
                        _prevPos = actualTarget.Position;

                        _prevFrame = Time.frameCount;
                        _time = new Timer(0);
                    }
                }
			}
		}
	}
}
