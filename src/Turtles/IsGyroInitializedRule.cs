/*
 * Valid once the gyro helper service reports Initialised; the service must be injected before the
 * rule is evaluated.
 */
using Telrotra.Utils.NodeCore;
using UnityEngine;

namespace Turtles
{
    /// <summary>
    /// The gyro service has initialized
    /// </summary>
    public class IsGyroInitializedRule : Rule
    {
        private GyroHelperService gyroHelperService;

        public override bool Valid => gyroHelperService.Initialised;

        public void InjectDependencies(GyroHelperService gyroHelperService)
        {
            this.gyroHelperService = gyroHelperService;
        }
    }
}
