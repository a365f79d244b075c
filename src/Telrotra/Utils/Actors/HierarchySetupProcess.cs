/*
 * Built by the actor injector; its constructor gathers every GameObjectConstructor the injector
 * returns into an array.
 */
#region

using Telrotra.Utils.Injection;

#endregion

namespace Telrotra.Utils.Actors
{
    public class HierarchySetupProcess
    {
        public HierarchySetupProcess(IDependencyInjector injector)
        {
            GameObjectConstructor[] gameObjectConstructors = injector.GetAll<GameObjectConstructor>().ToArray();
        }
    }
}
