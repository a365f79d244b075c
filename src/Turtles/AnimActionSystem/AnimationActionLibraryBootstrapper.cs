using Telrotra.Utils.Bones;
using Telrotra.Utils.Services;


using UnityEngine;

namespace Turtles.AnimActionSystem {
    /// <summary>
    /// BootstrapService for AnimationActionLibrary.
    /// Must be manually placed in BootstrapBehaviourManager instance OR
    /// Must be placed within a prefab which is placed in BootstrapBehaviourManager instance prefab OR
    /// Must be placed within a scene and flagged as BOOTSTRAP SERVICES ONLY
    /// </summary>
    public class AnimationActionLibraryBootstrapper : IBootstrapService {
        /// <summary>
        /// Registers every bone the library uses when the service is constructed.
        /// </summary>
        public AnimationActionLibraryBootstrapper (AnimationActionLibrary library) {
            /// Add the bones so it doesn't have to perform "AliasBoneTypeLookup.LookBoneUp(...)" when creating a new instance of BoneTypeLookup
            BoneTypeLookup.AddBones(library.GetAllUsedBones().ToArray());
        }
    }
}
