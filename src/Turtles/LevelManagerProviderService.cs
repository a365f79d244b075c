/*
 * Gathers every ILevelManager from the global service locator on first use and tracks which one is
 * running and which type is wanted next. The running manager is found by scanning the list on each
 * read, so it reflects each manager's current IsRunning flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telrotra.Utils.Services;
using UnityEngine;

namespace Turtles
{
    public class LevelManagerProviderService : IBootstrapService
    {
        List<ILevelManager> levelManagers = new List<ILevelManager>();
        
        public event Action<IEnumerable<ILevelManager>> InitialisedEvent;
        public IEnumerable<ILevelManager> LevelManagers
        {
            get
            {
                return GetOrInitializeManagers();
            }
        }

        public ILevelManager CurrentLevelManager
        {
            get
            {
                // Returns the first running manager in list order, or null when none is running.
                foreach (var item in LevelManagers)
                {
                    if (item.IsRunning) return item;
                }
                return null;
            }
        }

        Type desiredLevelManager;
        public Type DesiredLevelManager
        {
            get
            {
                return desiredLevelManager;
            }
            set
            {
                // Null or an ILevelManager type is accepted, but a value equal to the running
                // manager's type is ignored and the old value is kept. Any other type logs an
                // error and changes nothing.
                if (typeof(ILevelManager).IsAssignableFrom(value) || value == null)
                {
                    if(CurrentLevelManager == null || value != CurrentLevelManager.GetType())
                    {
                        desiredLevelManager = value;
                    }
                }
                else
                {
                    Debug.LogError("A desired level manager must implement ILevelManager");
                }
            }
        }

        public List<ILevelManager> GetOrInitializeManagers()
        {
            // Fetches only while the list is empty, so if the locator returns no managers, both
            // the fetch and InitialisedEvent repeat on the next call.
            if (levelManagers.Count == 0)
            {
                levelManagers = new List<ILevelManager>(GlobalServiceLocator.Instance.GetAll<ILevelManager>(true));
                InitialisedEvent?.Invoke(levelManagers);
            }
            return levelManagers;
        }
    }
}
