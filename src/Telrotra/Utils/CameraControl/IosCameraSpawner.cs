/*
 * Empty PluginLoaderService subclass, bootstrapped globally with priority 999.
 */
using Telrotra.Utils.Services;

namespace Telrotra.Utils.CameraControl {

    [Bootstrap(Services.Bootstrapper.BootstrapType.GLOBAL, Priority = 999)]
    public class IOSCameraSpawner : PluginLoaderService
    {
        
    }
}
