/*
 * Builds the blender service from a RuntimeAnimatorController loaded with the string Load
 * extension and the CoroutineService taken from the injector.
 */
using Telrotra.Utils.Services;
using Telrotra.Utils.Injection;
using Telrotra.Utils.Extensions;
using UnityEngine;

namespace Telrotra.Utils.Animations
{
    public class AnimatorControllerBlenderServiceFactory : IServiceFactory<AnimatorControllerBlenderService>
    {
        public AnimatorControllerBlenderService Construct(IDependencyInjector serviceLocator)
        {
            var animController = "ControllerBlenderSource".Load<RuntimeAnimatorController>();
            // The concrete CoroutineService is fetched here and passed where the constructor
            // expects an ICoroutineService.
            return new AnimatorControllerBlenderService(animController, serviceLocator.Get<CoroutineService>());
        }
    }

}
