/*
 * Runs one play session of the selected level. Start asks the loader to load the level and starts
 * a play timer. The load callback then activates the level, and the load and start steps are
 * announced through this class's events and the shared dispatcher. Win, Lose and Quit report the
 * loaded level, stop it and post a matching dispatcher event. Stop saves the played time and tears
 * down. InjectDependencies must run before Start.
 */
using Telrotra.Utils.Events;
using Telrotra.Utils.Flow;
using Telrotra.Utils.Services;
using Telrotra.Utils.TimeKeeping;
using UnityEngine;

namespace Telrotra.Utils.GameService
{
    public class GamePlaySessionService : IScopedService
    {
        #region Dependencies

        private IEventDispatcher communicationChannel;
        private ILevelSelector levelSelector;
        private ILevelLoader levelLoader;
        private ILevelActivator levelActivator;

        #endregion

        #region Events

        /// <summary>
        /// Each event begins with an empty delegate, so Invoke works even when nothing has
        /// subscribed.
        /// </summary>
        public event LevelHandler OnLevelLostEvent = delegate { };
        public event LevelHandler OnLevelWonEvent = delegate { };
        public event LevelHandler OnLevelQuitEvent = delegate { };
        public event LevelHandler OnLevelLoadedEvent = delegate { };
        public event LevelHandler OnLevelStartedEvent = delegate { };

        #endregion

        private Timer playTimer;
        private bool running;
        private float timePlayed;
        /// <summary>
        /// While running, this reads the live timer. After Stop, it returns the value saved there.
        /// Before any Start, it returns the float default of 0.
        /// </summary>
        public float TimePlayed => running ? playTimer.time : timePlayed;

        #region IService

        public void InjectDependencies(IEventDispatcher communicationChannel, ILevelSelector levelSelector,
            ILevelLoader levelLoader, ILevelActivator levelActivator)
        {
            this.communicationChannel = communicationChannel;
            this.levelSelector = levelSelector;
            this.levelLoader = levelLoader;
            this.levelActivator = levelActivator;
        }

        public void Start()
        {
            running = true;
            levelLoader.Load(levelSelector.CurrentLevel, OnLevelLoaded);
            playTimer = new Timer(0, true);
        }

        public void Stop()
        {
            // This reads playTimer, so Stop must follow a Start that created the timer.
            timePlayed = playTimer.time;
            running = false;
            // This removes the handler that OnLevelLoaded adds on each load, so a later session
            // does not call OnLevelStarted twice.
            levelActivator.OnLevelStartedEvent -= OnLevelStarted;
            levelLoader.CleanUp();
        }

        #endregion

        #region Public Methods

        public void Win()
        {
            OnLevelWonEvent.Invoke(levelLoader.LoadedLevel);
            levelActivator.StopActiveLevel();
            communicationChannel.Invoke(new WinEvent());
        }

        public void Lose()
        {
            OnLevelLostEvent.Invoke(levelLoader.LoadedLevel);
            levelActivator.StopActiveLevel();
            communicationChannel.Invoke(new LoseEvent());
        }

        public void Quit()
        {
            // If no loader was injected, there is no level to stop, so quitting closes the
            // application instead.
            if (levelLoader != null)
            {
                OnLevelQuitEvent.Invoke(levelLoader.LoadedLevel);
                levelActivator.StopActiveLevel();
                communicationChannel.Invoke(new QuitEvent());
            }
            else
            {
                Application.Quit();
            }
        }

        #endregion

        #region Private Methods

        private void OnLevelLoaded(ILevelData LevelData)
        {
            OnLevelLoadedEvent.Invoke(LevelData);
            // The handler is attached before ActivateLevel, so it is in place even if the
            // activator raises its start event during that call.
            levelActivator.OnLevelStartedEvent += OnLevelStarted;
            levelActivator.ActivateLevel(LevelData);
            communicationChannel.Invoke(new GameSceneLoadedEvent());
        }

        private void OnLevelStarted(ILevelData startedLevelData)
        {
            OnLevelStartedEvent.Invoke(startedLevelData);
            communicationChannel.Invoke(new GameSceneStartedEvent());
        }

        #endregion
    }
}
