/*
 * Moves the inventory tray graphic and drives its child animators from how fast the player's first
 * child rotates. Each UpdatePhysics call turns the rotation change since the previous call into
 * degrees per second, then converts that into a linear speed at the tray's distance. It smooths
 * the speed with a start/stop band between two dead zones, offsets and tilts the tray against it,
 * and queues the smoothed value with a real-time stamp. Animators are fed the queued sample that
 * is `delay` seconds old. InjectDependencies must run before UpdatePhysics, and inventory changes
 * refresh the animator list until Dispose unsubscribes.
 */
using System.Collections.Generic;
using System;

using Telrotra.Utils.Actors;

using UnityEngine;
using UnityEngine.Assertions;

using static UnityEngine.Mathf;
using static UnityEngine.Random;
using static UnityEngine.Time;
using static UnityEngine.Quaternion;
using static UnityEngine.Vector3;

namespace Turtles {
	public class InventoryPhysicsExecutor : Executor, IDisposable {

		[Header("General")]
		[SerializeField] private float			AccelerationDeadZone = .2f;
		/// <summary>
		/// Speed below which the smoothed velocity eases back to zero. Between the two zones the
		/// previous accelerating state is kept.
		/// </summary>
		[SerializeField] private float			DeccelerationDeadZone = .2f;
		[SerializeField] private Vector2		velocitySensitivity = Vector2.one;
		[Tooltip("Only used for animations")]
		[SerializeField] private float			velocitySmoothing = 5;
		[Tooltip("Only used for animations")]
		[SerializeField] private float			velocityDecelerationSmoothing = 10;
		[Tooltip("Only used for animations")]
		[SerializeField] private float			smoothingSmoothing = 5;

        [SerializeField] private float			tiltSmoothing;

		[Header("Positional delay")]
		[SerializeField] private Vector2		trayPositionMultiplier = Vector2.one;
		[SerializeField] private float			maxTrayDistance = 0.1f;
		[SerializeField] private float			trayPositionLerpSpeed = 5;

		[Header("Rotational delay")]
		[SerializeField] private Vector2		trayRotationMultiplier = Vector2.one;
		[SerializeField] private float			maxTrayRotation = 30;
		[SerializeField] private float			trayRotationLerpSpeed = 6;
		[SerializeField] private float			delay = 2;

		private List<Animator>			animators = new List<Animator>();

		public Vector3					Velocity { get; private set; }
		public Vector3					SmoothVelocity { get; private set; }
		public Vector3					Acceleration { get; private set; }
		public float					AccelerationMagnitude { get; private set; }

		private InventoryInfo			inventoryInfo;
		private PlayerService           playerService;

		private Transform				tray;
		/// <summary>
		/// Radius that turns angular speed in radians per second into arc length per second. It is
		/// read once from TrayOffset at injection.
		/// </summary>
		private float					trayDistance;

		private Quaternion				lastRotation;
		private Vector3					lastVelocity;

		/// <summary>
		/// Queue of smoothed velocities, oldest first, stamped with real time. It is trimmed from
		/// the front by UpdateAllAnimators.
		/// </summary>
		private List<VelocitySet>		velocitysets = new List<VelocitySet>();

		private bool					accelerating;
		/// <summary>
		/// The current lerp rate. It is itself eased toward velocitySmoothing or
		/// velocityDecelerationSmoothing so that switching between the two rates is gradual.
		/// </summary>
		private float					smoothing;

		private float					smoothTiltAngle;
		private float					smoothRollAngle;

		public void InjectDependencies(InventoryInfo inventoryInfo, PlayerService playerService) {
			this.inventoryInfo = inventoryInfo;
			this.inventoryInfo.InventoryChanged += OnInventoryChangedEvent;
            this.playerService = playerService;

			trayDistance = inventoryInfo.TrayOffset.magnitude;
		}

		public void Dispose() {
			inventoryInfo.InventoryChanged -= OnInventoryChangedEvent;
		}

		public void UpdatePhysics() {
			if (inventoryInfo.InventoryGraphic == null) {
				return;
			}

			if (tray == null) {
				// Cached the first time a graphic exists. Unity's null check on a destroyed
				// transform makes this fetch again.
				tray = inventoryInfo.InventoryGraphic.transform;
			}

			// The player's rotation is read from the first child of the player actor, so that
			// child must exist.
			Transform player = playerService.PlayerActor.transform.GetChild(0);

			Quaternion velocityDifference = Inverse(lastRotation) * player.rotation;
			Vector3 velocity = velocityDifference.eulerAngles;

			// eulerAngles lie in 0..360. Mapping them to -180..180 turns a 359° wrap into -1°, and
			// dividing by deltaTime gives °/s. For example, 2° over 0.02 s gives 100 °/s.
			velocity = RotationToDifference(velocity) / deltaTime;

			// Absolute pitch and roll of the player, signed, used only for the animator angle
			// parameters.
			float tiltAngle =  RotationToDifference(player.rotation.eulerAngles).x;
			float rollAngle =  RotationToDifference(player.rotation.eulerAngles).z;

			smoothTiltAngle = Lerp(smoothTiltAngle, tiltAngle, tiltSmoothing * deltaTime);
			smoothRollAngle = Lerp(smoothRollAngle, rollAngle, tiltSmoothing * deltaTime);

			// Yaw rate drives horizontal x and pitch rate drives vertical y. For example, 100 °/s
			// × Deg2Rad × trayDistance 0.5 ≈ 0.87 units/s.
			Velocity = new Vector3(Deg2Rad * velocity.y * trayDistance, Deg2Rad * velocity.x * trayDistance);

			float velocityMagnitude = Velocity.magnitude;

			Acceleration = Velocity - lastVelocity;
			// Negative when the change opposes the previous velocity, so braking reads as a
			// negative magnitude.
			AccelerationMagnitude = Vector3.Dot(lastVelocity, Acceleration) < 0 ? -Acceleration.magnitude : Acceleration.magnitude;

			// With AccelerationDeadZone 0.5 and DeccelerationDeadZone 0.2, a speed of 0.3 keeps
			// following only if already accelerating. Otherwise SmoothVelocity is left unchanged
			// this frame.
			if (velocityMagnitude < DeccelerationDeadZone) {
				accelerating = false;

				smoothing = Lerp(smoothing, velocityDecelerationSmoothing, smoothingSmoothing * deltaTime);

				SmoothVelocity = Vector3.Lerp(SmoothVelocity, Vector3.zero, smoothing * deltaTime);

			} else if (velocityMagnitude > AccelerationDeadZone || accelerating) {
				accelerating = true;

				smoothing = Lerp(smoothing, velocitySmoothing, smoothingSmoothing * deltaTime);

				// The target keeps the direction but caps its length at 1. A speed of 3 targets a
				// unit vector, and a speed of 0.4 targets length 0.4.
				SmoothVelocity = Vector3.Lerp(SmoothVelocity, Velocity.normalized * Clamp01(velocityMagnitude), smoothing * deltaTime);
			}

			VelocitySet set = new VelocitySet();
			set.Velocity = SmoothVelocity;
			// Real time is used so that the delay matches DelayedSampleIndex, which compares
			// against realtimeSinceStartup.
			set.TimeCode = Time.realtimeSinceStartup;

			velocitysets.Add(set);

			ApplyTrayPhysics();
			UpdateAllAnimators();

			// Stored after use so the next call measures only the rotation change that happens
			// after this frame.
			lastRotation = player.rotation;
			lastVelocity = Velocity;
		}

		public void Reset() {
			foreach (Animator animator in animators) {
				if (animator != null) {
					ResetAnimator(animator);
				}
			}
		}

		/// <summary>
		/// Each Euler component above 180 is shifted by -360. For example, 270 becomes -90, and 90
		/// stays 90.
		/// </summary>
		private Vector3 RotationToDifference(Vector3 rotation) { 
			return new Vector3 {
				x = rotation.x > 180 ? -360 + rotation.x : rotation.x,
				y = rotation.y > 180 ? -360 + rotation.y : rotation.y,
				z = rotation.z > 180 ? -360 + rotation.z : rotation.z
			};
		}

		/// <summary>
		/// Offsets the tray opposite to Velocity, clamped per axis to ±maxTrayDistance, and eases
		/// it toward TrayOffset plus that offset. Vertical speed pitches the tray and horizontal
		/// speed rolls it, each clamped to ±maxTrayRotation degrees.
		/// </summary>
		private void ApplyTrayPhysics() {
			Vector3 position = new Vector3 {
				x = Clamp(Velocity.x * -trayPositionMultiplier.x, -maxTrayDistance, maxTrayDistance),
				y = Clamp(Velocity.y * -trayPositionMultiplier.y, -maxTrayDistance, maxTrayDistance)
			};

			tray.localPosition = Vector3.Lerp(tray.localPosition, inventoryInfo.TrayOffset + position, trayPositionLerpSpeed * deltaTime);

            Vector3 rotation = new Vector3 {
				x = Clamp(-Velocity.y * trayRotationMultiplier.y, -maxTrayRotation, maxTrayRotation),
				z = Clamp(-Velocity.x * trayRotationMultiplier.x, -maxTrayRotation, maxTrayRotation)
			};

			tray.localRotation = Quaternion.Lerp(tray.localRotation, Euler(rotation), trayRotationLerpSpeed * deltaTime);
		}


		/// <summary>
		/// Animators that are no longer under the graphic are reset to zero before the list is
		/// replaced, so they don't keep their last values.
		/// </summary>
		private void GetAllAnimators() {
			var components = new List<Animator>(inventoryInfo.InventoryGraphic.GetComponentsInChildren<Animator>());

			if (animators.Count > 0) {
				for (int i = 0; i < animators.Count; i++) {
					if (animators[i] != null && !components.Contains(animators[i])) {
						ResetAnimator(animators[i]);
					}
				}
			}

			animators = components;
		}

		/// <summary>
		/// With no animators the queue is still trimmed, so samples don't pile up.
		/// </summary>
		private void UpdateAllAnimators() {
			if (animators.Count == 0) {
				velocitysets.RemoveRange(0, DelayedSampleIndex());
				return;
			}

			for (int i = 0; i < animators.Count; i++) {
				if (animators[i] == null) {
					animators.RemoveAt(i);
				} else {


					// The first pass trims so that the chosen sample sits at index 0. Later
					// animators in the same call therefore get the same sample.
					int closest = DelayedSampleIndex();

					Vector3 velocity = velocitysets[closest].Velocity;

					velocitysets.RemoveRange(0, closest);

					SetAcceleration(animators[i], velocity, accelerating);
				}
			}
		}

		/// <summary>
		/// Returns the index of the newest sample at least `delay` seconds old, or 0 if none is
		/// that old. For example, with delay 2, now = 10 and stamps 7.9, 8.0, 8.1, it returns 1.
		/// UpdatePhysics adds a sample before this runs.
		/// </summary>
		private int DelayedSampleIndex() {
			int closest = 0;
			for (int j = 0; j < velocitysets.Count; j++) {
				if (velocitysets[j].TimeCode <= realtimeSinceStartup - delay && velocitysets[j].TimeCode >= velocitysets[closest].TimeCode) {
					closest = j;
				}
			}
			return closest;
		}

		private void ResetAnimator(Animator animator) {
			SetAcceleration(animator, Vector3.zero, false);
		}

		/// <summary>
		/// The parameter names must exist in the animator controllers. Dividing the angles by 80
		/// maps ±80° to ±1.
		/// </summary>
		private void SetAcceleration(Animator animator, Vector3 acceleration, bool accelerating) {
			animator.SetFloat("AccelerationHorizontal", acceleration.x * velocitySensitivity.x);
			animator.SetFloat("AccelerationVertical", acceleration.y * velocitySensitivity.y);
			animator.SetFloat("AngleVertical", smoothTiltAngle / 80);
			animator.SetFloat("AngleHorizontal", smoothRollAngle / 80);
      
		}

		private void OnInventoryChangedEvent() {
			GetAllAnimators();
		}
        /// <summary>
        /// One smoothed velocity sample and the real time at which it was recorded.
        /// </summary>
        public class VelocitySet {
			public Vector3			Velocity;
			public float			TimeCode;
		}
	}
}
