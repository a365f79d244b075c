/*
 * Keeps a table of named animation actions as a ScriptableObject service. Resolve finds an entry
 * by name. The entry's Perform asks a BoneTypeLookup for its bone, instantiates the entry's prefab
 * either under that bone or at its world pose, and then applies the entry's transform offset.
 * GetAllUsedBones lists each entry's bone name so the bones can be registered ahead of time.
 */
using System.Collections.Generic;
using UnityEngine;

using Telrotra.Utils.Bones;
using Telrotra.Utils.Services;

namespace Turtles.AnimActionSystem {
    /// <summary>
    /// Use this library to resolve animation actions in a mecanim environment.
    /// Note that all definitions must be placed within "Resources/" due to GlobalServiceLocator.Resolve<..>() not supporting direct prefab assets. It is sadly required to use instances of this class.
    /// </summary>
    public class AnimationActionLibrary : ScriptableObject, IService {
        /// <summary>
        /// Resolve scans these in array order, so when two entries share a name the earlier one is
        /// always returned.
        /// </summary>
        [SerializeField] AnimationActionEntry[] entries;

        [System.Serializable]
        public class AnimationActionEntry {
            public enum Relative {
                bone,
                world
            }

            public string Name {
                get {
                    return name;
                }
            }

            public string BoneName {
                get {
                    return boneName;
                }
            }

            public Relative RelativeTo {
                get {
                    return relativeTo;
                }
            }

            [System.Serializable]
            public class TransformOffset {
                [SerializeField] Vector3 position = Vector3.zero;
                [SerializeField] Vector3 rotation = Vector3.zero;
                [SerializeField] Vector3 scale = Vector3.one;

                /// <summary>
                /// Offsets build on the transform's current values: the position is added, the
                /// rotation is applied as local Euler angles, and the scale is multiplied per axis.
                /// For example, a localScale of (2,2,2) with scale (1,0.5,1) becomes (2,1,2).
                /// </summary>
                public void Apply (Transform transform) {
                    transform.localPosition += position;
                    transform.Rotate(rotation, Space.Self);

                    var scale = transform.localScale;

                    scale.x *= this.scale.x;
                    scale.y *= this.scale.y;
                    scale.z *= this.scale.z;

                    transform.localScale = scale;
                }
            }

            [SerializeField] string name;
            [SerializeField] AnimationActionPrefab prefab;
            [SerializeField] Relative relativeTo;
            [SerializeField] string boneName;
            [SerializeField] TransformOffset offset;

            public void Perform (BoneTypeLookup boneTypeLookup) {
                var bone = boneTypeLookup.GetBone(boneName);
                AnimationActionPrefab prefabInstance;

                // Bone and any unlisted value parent the instance under the bone, so it follows
                // the bone afterwards. World leaves it unparented and copies the bone's position
                // and rotation once.
                switch (relativeTo) {
                    case Relative.bone:
                    default:
                        /// Spawn as child
                        prefabInstance = Object.Instantiate(prefab, bone);
                    break;

                    case Relative.world:
                        /// Spawn as isolated
                        prefabInstance = Object.Instantiate(prefab);

                        prefabInstance.transform.position = bone.position;
                        prefabInstance.transform.rotation = bone.rotation;
                    break;
                }

                // Runs after placement, so the position offset is relative to the bone when
                // parented and is a world-space shift when unparented.
                offset.Apply(prefabInstance.transform);
            }
        }

        /// <summary>
        /// Linear search by name. When nothing matches, it logs a warning and returns null, which
        /// callers must handle.
        /// </summary>
        public AnimationActionEntry Resolve (string name) {
            foreach (var e in entries) {
                if (e.Name != name) continue;

                return e;
            }

            Debug.LogWarning(name + " does not exist in " + this.name);

            return null;
        }

        /// <summary>
        /// One name per entry, in array order, with duplicates and empty names kept.
        /// </summary>
        public List<string> GetAllUsedBones () {
            var o = new List<string>();

            foreach (var entry in entries) {
                o.Add(entry.BoneName);
            }

            return o;
        }
    }
}
