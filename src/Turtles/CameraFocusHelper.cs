/*
 * Works out a camera rotation and field of view that frame a group of meshes, and blends the
 * camera into and out of that framing over time. FocusTarget turns the meshes' bounds into
 * world-space box corners and a midpoint; InitiateFocus aims at the midpoint, measures how far the
 * corners spread sideways from the view ray and converts that spread into a FOV.
 * RotationLockHelper runs a coroutine that moves LockStrength between 0 and 1 while blending from
 * the previous target to the new one. The caller uses ApplyFocus to mix its own rotation and FOV
 * toward the lock by that strength.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;

namespace Turtles
{
    /// <summary>
    /// Constructed by Camera and helps with focussing onto objects, setting up the rotation lock, focus limits and doing the focus lerping
    /// </summary>
    public class CameraFocusHelper
    {
        private const float ROW_ROTATION_MODIFIER = 1.5f;
        private const int ITEMS_PER_ROW = 4;

        private const float NORMALISED_AVAILABLE_VERTICAL_SCREEN_SPACE = 0.55f;
        private const float NORMALISED_VERTICAL_SCREEN_SPACE_ROW = 0.15f;
        
        private float normalisedAvailableHeight;

        private const float DEBUG_LINE_DRAWING_TIME = 10f;
        
        /// <summary>
        /// FOV used when no focus applies: the target for InitiateLock and RemoveFocus, and the
        /// base that ApplyFocus blends away from.
        /// </summary>
        float originalFOV;
        
        Coroutine currentRoutine;

        /// <summary>
        /// Borrowed inside InitiateFocus to build a look rotation and read its axes; its rotation
        /// is put back before the corner measurements begin.
        /// </summary>
        Transform nativeRotationObj;
        /// <summary>
        /// Factored out of every rotation handed to the lock by multiplying with its inverse.
        /// </summary>
        Quaternion extraRotationOffset;
        Transform rootTrans;
        
        FocusCameraHelperService focusCameraHelperService;

        readonly RotationLockHelper rotationLock;

        Telrotra.Utils.Events.GlobalEvents globalEvents;
        HangoutConfiguration hangoutConfiguration;

        /// <summary>
        /// Null until the lock has non-zero strength and a blended rotation; see
        /// RotationLockHelper.CurrentRotationLock.
        /// </summary>
        public Quaternion? RotationLock => rotationLock.CurrentRotationLock;

        public CameraFocusHelper(float originalFOV, Transform nativeRotationObj, Transform rootTrans, Quaternion extraRotationOffset, CoroutineService coroutineService, FocusCameraHelperService focusCameraHelperService, HangoutConfiguration hangoutConfiguration, GlobalEvents globalEvents)
        {
            this.originalFOV = originalFOV;
            this.nativeRotationObj = nativeRotationObj;
            this.extraRotationOffset = extraRotationOffset;
            this.rootTrans = rootTrans;
            this.focusCameraHelperService = focusCameraHelperService;
            this.globalEvents = globalEvents;
            this.hangoutConfiguration = hangoutConfiguration;
            
            this.rotationLock = new RotationLockHelper(coroutineService);
        }

        /// <summary>
        /// Builds the lock target: a rotation looking from the root at focusData.Middle, pitched by
        /// a row-dependent and a per-target amount, and a FOV in degrees wide enough for every
        /// corner as seen from the camera position that rotation implies.
        /// </summary>
        public void InitiateFocus(float duration, FocusTarget focusData, float aspectRatio, Vector3 playerPosition, Vector3 camLocalOffsetPosition)
        {
            // Four items per row, e.g. 5 items give ceil(1.25) = 2 rows; 0 items give 0 rows,
            // which gets neither the extra pitch nor the height scaling below.
            int rows = Mathf.CeilToInt(focusCameraHelperService.MemorabiliaCount() / (float)ITEMS_PER_ROW);
            
            Quaternion originalRotation = nativeRotationObj.rotation;
            Vector3 dirToFocus = focusData.Middle - rootTrans.position;
            // The transform is pointed at the target only so its up and right axes can be read
            // further down; the original rotation is restored once the camera position is known.
            nativeRotationObj.rotation = Quaternion.LookRotation(dirToFocus, Vector3.up);
            Quaternion focusedRotation = nativeRotationObj.rotation * Quaternion.Inverse(extraRotationOffset);

            // Two rows add 1.5 * 2 = 3 degrees of pitch, any other row count adds none; the
            // per-target offset is read from the service's focused target, not from focusData.
            float rotationModifier = rows == 2 ? ROW_ROTATION_MODIFIER * 2f : 0f;
            focusedRotation *= Quaternion.Euler(rotationModifier + focusCameraHelperService.GetFocusedTarget().extraVerticalRotationOffset, 0f, 0f);
            
            Vector3 up = nativeRotationObj.up;
            Vector3 right = nativeRotationObj.right;
            
            // Camera position that the focused rotation produces, so distances and spreads are
            // measured from where the camera ends up rather than from the root.
            Vector3 camPosition = playerPosition + focusedRotation * camLocalOffsetPosition;
            Vector3 dirToTarget = focusData.Middle - camPosition;
            nativeRotationObj.rotation = originalRotation;

            Ray ray = new Ray(camPosition, dirToTarget);
            float maxHeightDelta = 0;
            float maxWidthDelta = 0;
            float minDistance = float.MaxValue;
            for (int i = 0; i < focusData.Points.Count; i++)
            {
                var point = focusData.Points[i];
                // Ray normalises its direction, so the dot product is the distance along the ray
                // and delta is the point's sideways offset from the view line.
                Vector3 delta = (ray.origin + ray.direction * Vector3.Dot(point - ray.origin, ray.direction)) - point;

                // Spread is taken along the look rotation's up and right axes, which do not
                // include the extra pitch added to focusedRotation.
                maxHeightDelta = Mathf.Max(maxHeightDelta, Mathf.Abs(Vector3.Dot(up, delta)));
                maxWidthDelta = Mathf.Max(maxWidthDelta, Mathf.Abs(Vector3.Dot(right, delta)));
                
                // The nearest corner sets the depth used for the FOV; a smaller depth gives a
                // wider angle.
                float distance = (point - camPosition).magnitude;
                if (distance < minDistance)
                {
                    minDistance = distance;
                }
            }

            // The largest offsets are half-extents either side of the ray, so doubling gives the
            // full width and height to fit. With no points both stay 0 and the FOV below comes out
            // as 0.
            maxHeightDelta *= 2;
            maxWidthDelta *= 2;

            var size = new Vector2(maxWidthDelta, maxHeightDelta);
            // One row multiplies the height by 2.2727273 / 1.25 ≈ 1.82 and two rows by 2.2727273 /
            // 0.909090906 ≈ 2.5; other row counts leave it unchanged.
            if (rows == 1)
            {
                // the UI of the second row means that the first row needs to be scaled down. This is accounted for here by raising the height to the equivalent (this is more simple to calculation than scaling the UI contents)
                size.y *= 2.2727273f / 1.25f;
            }
            else if (rows == 2)
            {
                size.y *= 2.2727273f / 0.909090906f;
            }
            // Half-angle is atan of half the size over the nearest distance, with width divided by
            // the aspect ratio to give the height it needs; e.g. height 1 at distance 2 gives
            // atan(0.25) ≈ 0.245 rad.
            float fovHeight = Mathf.Atan((size.y * 0.5f) / minDistance);
            float fovWidth = Mathf.Atan((size.x / aspectRatio * 0.5f) / minDistance);

            // The larger half-angle is doubled and converted to degrees, so 0.245 rad becomes
            // about 28.1 degrees.
            float newCameraFOV = Mathf.Max(fovHeight, fovWidth) * 2.0f * Mathf.Rad2Deg;
            // If focusedRotation equals the last lock target the call is ignored, so the new FOV
            // is not applied either.
            rotationLock.RunTargetLockLerp(duration, focusedRotation, newCameraFOV);

            globalEvents.Invoke(new AudioEvent(AudioCommands.PLAY, hangoutConfiguration.ZoomInAudio, rootTrans.gameObject));
        }

        /// <summary>
        /// Locks to the given rotation with a zero-length blend and the original FOV.
        /// </summary>
        public void InitiateLock(Quaternion lockRotation)
        {
            rotationLock.RunTargetLockLerp(0.0f, lockRotation * Quaternion.Inverse(extraRotationOffset), originalFOV);
        }

        /// <summary>
        /// A null target fades LockStrength to 0 while keeping the last locked rotation, with the
        /// original FOV as the FOV target.
        /// </summary>
        public void RemoveFocus(float duration)
        {
            rotationLock.RunTargetLockLerp(duration, null, originalFOV);
            globalEvents.Invoke(new AudioEvent(AudioCommands.PLAY, hangoutConfiguration.ZoomOutAudio, rootTrans.gameObject));
        }

        /// <summary>
        /// Returns false with identity and the original FOV when no lock is active, so callers must
        /// check the result before using focusRotation; otherwise both outputs are blended from the
        /// inputs by LockStrength.
        /// </summary>
        public bool ApplyFocus(Quaternion originalRotation, out Quaternion focusRotation, out float newFOV)
        {
            if (rotationLock.LockActive)
            {
                focusRotation = rotationLock.SlerpRotationToLock(originalRotation);
                newFOV = rotationLock.LerpFOV(originalFOV);
                return true;
            }
            else
            {
                focusRotation = Quaternion.identity;
                newFOV = originalFOV;
                return false;
            }
        }

        /// <summary>
        /// World-space corners of the boxes around the given meshes, plus the centre of the
        /// axis-aligned box enclosing them all. With no meshes, min and max stay infinite and
        /// Middle has NaN components.
        /// </summary>
        public class FocusTarget
        {
            public Vector3 Middle { get; }
            public ReadOnlyCollection<Vector3> Points { get; }

            public float extraVerticalRotationOffset { get; }

            public FocusTarget(MeshFilter[] meshes, SkinnedMeshRenderer[] skinnedMeshes, float extraVerticalRotationOffset)
            {
                this.extraVerticalRotationOffset = extraVerticalRotationOffset;
                
                int totalMeshes = meshes.Length + skinnedMeshes.Length;

                var points = new List<Vector3>();
                for (int i = 0; i < meshes.Length; i++)
                {
                    var mesh = meshes[i];
                    var bounds = mesh.mesh.bounds;
                    var t = mesh.transform;
                    var center = bounds.center;
                    var size = bounds.size;
                    var rotation = t.rotation;
                    
                    Initialize(center, size, t.position, rotation, t.lossyScale, out var corners);
                    
                    points.AddRange(corners);
                }
                // Skinned meshes continue the index after the plain meshes, so i - meshes.Length
                // maps back into skinnedMeshes; their local bounds are placed with the root bone's
                // transform.
                for (int i = meshes.Length; i < totalMeshes; i++)
                {
                    var skinnedMesh = skinnedMeshes[i - meshes.Length];
                    Initialize(skinnedMesh.localBounds.center, skinnedMesh.localBounds.size, skinnedMesh.rootBone.position, skinnedMesh.rootBone.rotation, skinnedMesh.rootBone.lossyScale, out var corners);
                    points.AddRange(corners);
                }

                Vector3 max = Vector3.negativeInfinity;
                Vector3 min = Vector3.positiveInfinity;
                
                for (int i = 0; i < points.Count; i++)
                {
                    Vector3 point = points[i];
                    max.x = Mathf.Max(max.x, point.x);
                    max.y = Mathf.Max(max.y, point.y);
                    max.z = Mathf.Max(max.z, point.z);

                    min.x = Mathf.Min(min.x, point.x);
                    min.y = Mathf.Min(min.y, point.y);
                    min.z = Mathf.Min(min.z, point.z);
                }

                Middle = (max + min) * 0.5f;
                Points = points.AsReadOnly();
            }
            
            /// <summary>
            /// Gives the eight corners of a local box: the centre is scaled, rotated and offset by
            /// the position, and each corner adds a rotated, scaled half-size for each sign of x
            /// and z, the first four at -y and the last four at +y.
            /// </summary>
            private void Initialize(Vector3 center, Vector3 size, Vector3 worldSpacePosition, Quaternion worldSpaceRotation, Vector3 worldSpaceScale, out Vector3[] corners)
            {
                // The centre is scaled before it is rotated, so the scale acts on local axes here.
                center.x *= worldSpaceScale.x;
                center.y *= worldSpaceScale.y;
                center.z *= worldSpaceScale.z;
                center = worldSpaceRotation * center;
                Vector3 worldSpaceCenter = center + worldSpacePosition;

                float halfWay = 0.5f;
                corners = new Vector3[]
                {
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(size.x * worldSpaceScale.x,  -size.y * worldSpaceScale.y,  size.z * worldSpaceScale.z) * halfWay),
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(-size.x * worldSpaceScale.x, -size.y * worldSpaceScale.y,  size.z * worldSpaceScale.z) * halfWay),
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(-size.x * worldSpaceScale.x, -size.y * worldSpaceScale.y, -size.z * worldSpaceScale.z) * halfWay),
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(size.x * worldSpaceScale.x,  -size.y * worldSpaceScale.y, -size.z * worldSpaceScale.z) * halfWay),

                    worldSpaceCenter + (worldSpaceRotation * new Vector3(size.x * worldSpaceScale.x,   size.y * worldSpaceScale.y,  size.z * worldSpaceScale.z) * halfWay),
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(-size.x * worldSpaceScale.x,  size.y * worldSpaceScale.y,  size.z * worldSpaceScale.z) * halfWay),
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(-size.x * worldSpaceScale.x,  size.y * worldSpaceScale.y, -size.z * worldSpaceScale.z) * halfWay),
                    worldSpaceCenter + (worldSpaceRotation * new Vector3(size.x * worldSpaceScale.x,   size.y * worldSpaceScale.y, -size.z * worldSpaceScale.z) * halfWay),
                };
            }
        }

        /// <summary>
        /// helps with applying the rotation lock to another rotation
        /// </summary>
        public class RotationLockHelper
        {
            readonly Lerpable<float> fov; // lets lerp the fov too, so it looks better when its enabled/disabled
            /// <summary>
            /// Rotation blended from Primary toward Secondary; a null Secondary means Primary is
            /// held.
            /// </summary>
            readonly Lerpable<Quaternion?> rotation;

            readonly CoroutineService coroutineService;

            /// <summary>
            /// True only while LockStrength is not approximately 0 and a blended rotation has been
            /// set.
            /// </summary>
            public bool LockActive => CurrentRotationLock != null;
            
            /// <summary>
            /// At 0 the caller's rotation and FOV pass through untouched, and at 1 the lock applies
            /// fully; only LerpTowards changes it.
            /// </summary>
            public float LockStrength { get; private set; }
            public Quaternion? CurrentRotationLock => Mathf.Approximately(LockStrength, 0.0f) ? null : rotation.Current;
            
            /// <summary>
            /// A request for the same target as the last one is dropped. It starts null, so
            /// removing focus before any focus does nothing, and a second RemoveFocus in a row is
            /// ignored.
            /// </summary>
            private Quaternion? lastTarget;

            public RotationLockHelper(CoroutineService coroutineService)
            {
                this.coroutineService = coroutineService;

                this.fov = new Lerpable<float>(Mathf.Lerp);
                this.rotation = new Lerpable<Quaternion?>(LerpNullableQuaternions);
            }

            /// <summary>
            /// Arranges Primary and Secondary for one of three cases, then starts a blend toward
            /// strength 1 for a rotation or 0 for null.
            /// </summary>
            public void RunTargetLockLerp(float duration, Quaternion? finalRotation, float FOV)
            {
                if (lastTarget == finalRotation)
                {
                    return;
                }
            
                // The blend coroutine is started under this same context below, so this targets
                // the blend from the previous call.
                coroutineService.StopContext(this);

                // determine what plan of action to take when setting up the target lock
                // if primary is null then its the first target lock set up
                if (rotation.Primary == null)
                {
                    // Also reached after a fade to strength 0 has finished, since that clears
                    // Primary.
                    rotation.Primary = finalRotation;
                    fov.Primary = FOV;
                }
                // if secondary is null then we're tweening from one state to another
                else if (rotation.Secondary == null)
                {
                    // E.g. locked on A: focusing B blends the rotation from A to B at full
                    // strength, while removing focus stores null here, so the loop holds A and
                    // only the strength fades.
                    rotation.Secondary = finalRotation;
                    fov.Secondary = FOV;
                }
                // we interrupted a tween in the middle. i.e.: we were tweening from null to something after a focus lock button was clicked and now we're tweening back to null.
                // We update single pass lerping values to use the current value as the new primary. This keeps the date blended between the state transitions. 
                else
                {
                    // Current is the value blended at the moment of interruption, so the new blend
                    // starts from where the camera is instead of jumping.
                    rotation.Primary = rotation.Current;
                    fov.Primary = fov.Current;
                    rotation.Secondary = finalRotation;
                    fov.Secondary = FOV;
                }
            
                lastTarget = finalRotation;
                coroutineService.StartCoroutine(LerpTowards(duration, finalRotation != null ? 1 : 0), this);
            }
            /// <summary>
            /// Each step lerps LockStrength from its starting value toward the target by timer
            /// progress, and blends values only when a Secondary exists. E.g. if interrupted at
            /// strength 0.4 while heading to 0, the strength goes from 0.4 down to 0.
            /// </summary>
            public IEnumerator LerpTowards(float duration, int targetStrength)
            {
                float initialLockStrenght = LockStrength;

                var t = new Timer(duration);

                while (!t.expired)
                {
                    LockStrength = Mathf.Lerp(initialLockStrenght, targetStrength, t.progress);

                    if (rotation.Secondary != null)
                    {
                        rotation.SetCurrentLerp(t.progress);
                        fov.SetCurrentLerp(t.progress);
                    }
                    else
                    {
                        rotation.SetCurrentLerp(0.0f);
                        fov.SetCurrentLerp(0.0f);
                    }
            
                    yield return null;
                }

                // Snaps to the exact end values whatever progress the last step saw.
                LockStrength = targetStrength;

                int lerpValue = rotation.Secondary != null ? 1 : 0;
                rotation.SetCurrentLerp(lerpValue);
                fov.SetCurrentLerp(lerpValue);

                // this means we've lerped transforming back to the intial status (levels screen or no rotation lock), not to the new status (focused status)
                if (targetStrength == 0)
                {
                    // Clearing Primary sends the next RunTargetLockLerp into the first-target
                    // branch.
                    rotation.Primary = null;
                    fov.Primary = 0;
                }
                // target has changed and we need to shuffle the current tarhets to prepare for following the next target
                else if (rotation.Secondary != null)
                {
                    // Promotes the reached target so the next request blends from it.
                    rotation.Primary = rotation.Secondary;
                    rotation.Secondary = null;
                    fov.Primary = fov.Secondary;
                    fov.Secondary = 0;
                }
            }

                public Quaternion SlerpRotationToLock(Quaternion originalRotation)
                {
                    // Needs rotation.Current to hold a value; ApplyFocus calls it only when
                    // LockActive holds.
                    return Quaternion.Slerp(originalRotation, rotation.Current.Value, LockStrength);
                }

                public float LerpFOV(float originalFOV)
                {
                    return Mathf.Lerp(originalFOV, fov.Current, LockStrength);
                }


                /// <summary>
                /// Near 0 only primary is read and near 1 only secondary, so the unused side may be
                /// null; in between both need values. The hold path passes 0, which lets a null
                /// Secondary through.
                /// </summary>
                private Quaternion? LerpNullableQuaternions(Quaternion? primary, Quaternion? secondary, float value)
                {
                    if (Mathf.Approximately(value, 0.0f))
                    {
                        return primary.Value;
                    }
                    else if (Mathf.Approximately(value, 1.0f))
                    {
                        return secondary.Value;
                    }
                    else
                    {
                        return Quaternion.Slerp(primary.Value, secondary.Value, value);
                    }
                }

#pragma warning disable 693
                /// <summary>
                /// Current changes only through SetCurrentLerp, so after Primary or Secondary is
                /// set it keeps its old value until the blend next runs; for the rotation it starts
                /// null.
                /// </summary>
                private class Lerpable<T>
                {
                    readonly Func<T, T, float, T> lerpFunc;

                    // the value we're current lerping between. Can be null
                    public T Current { get; private set; }
                    public T Primary { get; set; }
                    public T Secondary { get; set; }

                    public Lerpable(Func<T, T, float, T> lerpFunc)
                    {
                        this.lerpFunc = lerpFunc;
                    }

                    public void SetCurrentLerp(float normalised)
                    {
                        Current = lerpFunc(Primary, Secondary, normalised);
                    }
                }
#pragma warning restore 693
            }
        }
}
