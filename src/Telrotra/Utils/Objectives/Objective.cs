namespace Telrotra.Utils.Objectives
{
    using System;

    using Telrotra.Utils.Data;
    using Telrotra.Utils.Events;
    using Telrotra.Utils.Store;

    /// <summary>
    /// Base of the objective types. An objective is made from its specification by its
    /// parameterless constructor, listens to game events while it is tracked and reports progress
    /// towards the specification's target through AddProgress. Its progress and state are kept in
    /// its own data container.
    /// </summary>
    public abstract class Objective
    {
        private const string IDENTIFIER_KEY = "id";
        private const string PROGRESS_KEY = "progress";
        private const string AWARDED_KEY = "awarded";
        private const string CLAIMED_KEY = "claimed";

        private Inventory wallet;
        private DataContainer data;
        private ObjectiveSpecification specification;
        private bool isTracking;

        public event Action<Objective, float> ProgressEvent = (a, b) => { };
        public event Action<Objective> CompletedEvent = a => { };
        public event Action<Objective> ClaimedEvent = a => { };

        public int UniqueIdentifier => specification.UniqueIdentifier;

        public float Progress => data.GetFloat(PROGRESS_KEY, 0f);

        private bool IsCompleted => Progress >= specification.Target;

        public bool IsAwarded => data.GetBool(AWARDED_KEY, false);

        public bool IsClaimed => data.GetBool(CLAIMED_KEY, false);

        protected IEventDispatcher EventSystem { get; private set; }

        /// <summary>
        /// The container the objective keeps its state in, for its collection to save.
        /// </summary>
        public DataContainer Data => data;

        /// <summary>
        /// Makes the objective of the specification's type, with its state in data (a new
        /// container for a new objective, the saved one for a loaded objective).
        /// </summary>
        public static Objective Create(ObjectiveSpecification specification, DataContainer data, Inventory wallet, IEventDispatcher eventSystem)
        {
            Type type = specification.Objective;
            if (type == null || !typeof(Objective).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("Objective specification " + specification.UniqueIdentifier + " does not name an objective type.", nameof(specification));
            }

            var objective = (Objective)Activator.CreateInstance(type, true);
            objective.specification = specification;
            objective.data = data;
            objective.wallet = wallet;
            objective.EventSystem = eventSystem;
            data.Set(IDENTIFIER_KEY, specification.UniqueIdentifier);
            return objective;
        }

        /// <summary>
        /// The specification identifier an objective's saved container belongs to, -1 when it has none.
        /// </summary>
        public static int GetIdentifier(IDataContainer data)
        {
            return data.GetInt(IDENTIFIER_KEY, -1);
        }

        public void StartTracking()
        {
            if (isTracking || IsCompleted)
            {
                return;
            }
            isTracking = true;
            OnStartTracking();
        }

        public void StopTracking()
        {
            if (!isTracking)
            {
                return;
            }
            isTracking = false;
            OnStopTracking();
        }

        /// <summary>
        /// Gives the specification's rewards to the wallet, once.
        /// </summary>
        public void Award()
        {
            if (IsAwarded)
            {
                return;
            }
            data.Set(AWARDED_KEY, true);
            foreach (CommodityQuantity reward in specification.Rewards)
            {
                wallet.AddCommodityQuantity(reward);
            }
            wallet.Save();
        }

        public void Claim()
        {
            if (IsClaimed)
            {
                return;
            }
            data.Set(CLAIMED_KEY, true);
            StopTracking();
            ClaimedEvent(this);
        }

        /// <summary>
        /// Subscribe to the game events that make progress.
        /// </summary>
        protected abstract void OnStartTracking();

        protected abstract void OnStopTracking();

        /// <summary>
        /// Counts only while tracked. Progress stops at the target, and reaching it completes the
        /// objective and ends its tracking.
        /// </summary>
        protected void AddProgress(float amount)
        {
            if (!isTracking || IsCompleted)
            {
                return;
            }

            data.Set(PROGRESS_KEY, Math.Min(Progress + amount, specification.Target));
            ProgressEvent(this, Progress);

            if (IsCompleted)
            {
                StopTracking();
                CompletedEvent(this);
            }
        }
    }
}
