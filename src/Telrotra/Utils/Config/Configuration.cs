/*
 * Acts as the registry of configuration assets: FindConfigurations loads every asset of each
 * IConfigData type from the root of all Resources folders and replaces the serialized list with
 * them. GetConfigurationData then returns the first listed asset of the requested type, or null
 * when none is listed, so lookups see only what the last FindConfigurations collected or what the
 * asset stored.
 */
using System.Collections.Generic;

using UnityEngine;

using Telrotra.Utils.Logging;
using Telrotra.Utils.Services;
using Telrotra.Utils.Reflection;

namespace Telrotra.Utils.Config
{
    public class Configuration : ScriptableObject, IService
    {
        [SerializeField]
        List<ScriptableObject> objectCollection = new List<ScriptableObject>();

        public List<ScriptableObject> FindConfigurations()
        {
            var types = Reflect.AllTypesFrom<IConfigData>();

            List<ScriptableObject> dataList = new List<ScriptableObject>();
            
            foreach (System.Type type in types)
            {
                var objects = Resources.LoadAll("", type);

                foreach (var o in objects)
                {
                    dataList.Add((ScriptableObject)o);
                }
            }

            objectCollection = dataList;

            return dataList;
        }

        public T GetConfigurationData<T>() where T : ScriptableObject, IConfigData
        {
            foreach (var item in objectCollection)
            {
                if(item is T)
                {
                    return (T)item;
                }
            }

            return default(T);
        }
    }
}
