/*
 * Base for NUF states. Completion is a bool stored under the StateType key in the "NUFData" packet
 * and saved through LocalDataManager, so it outlives the object; IsRunning only tracks this
 * instance. SetCompleted and Cancel raise the events NUFScopedService listens to. The service then
 * removes the state and looks for others to start.
 */
using Telrotra.Utils.Attributes;
using Telrotra.Utils.Data;

namespace Telrotra.Utils.NUF
{
    public abstract class NUFState : INUFState
    {
        
        public abstract string StateType { get; }
        public abstract bool CanSetStartable { get; }

        public virtual int Priority
        {
            get { return NUFStatePriorities.NONE; }
        }
        
        public virtual bool CanStart
        {
            get { return !HasBeenCompleted; }
        }
        
        public bool IsRunning { get; private set; }
        
        public bool HasBeenCompleted
        {
            // Reads false until a completion is saved, so a fresh "COUPON_STATE" gives false and
            // the base CanStart gives true.
            get { return dataPacket.GetBool(StateType.ToString(), false); }
        }
        
        /// <summary>
        /// Starts with an empty handler, so raising it needs no null check.
        /// </summary>
        public event System.Action<INUFState> StateCompletedEvent = a => { };

        
        public event System.Action<INUFState> StateCancelledEvent = a => { };
        
        protected LocalDataManager localDataManager;
        protected DataPacket dataPacket;
        protected NUFScopedService nufService;

        const string NUF_SAVE_DATA_KEY = "NUFData";
        
        
        protected NUFState(LocalDataManager localDataManager, NUFScopedService nufService)
        {
            this.localDataManager = localDataManager;
            this.dataPacket = localDataManager.GetDataPacket(NUF_SAVE_DATA_KEY);
            this.nufService = nufService;
        }

        public virtual void ForceCompletion()
        {
            SetCompleted();
        }

        public virtual void ResetCompletion()
        {
            dataPacket.Set(StateType, false);
            localDataManager.Save(dataPacket);
            
        }

        /// <summary>
        /// In the base class, making a state startable means clearing its saved completion, so
        /// CanStart turns true again.
        /// </summary>
        public virtual void SetStartable()
        {
            ResetCompletion();
        }

        public virtual void Start()
        {
            IsRunning = true;
        }
        
        /// <summary>
        /// Raises no event, so the service keeps this state in its running list.
        /// </summary>
        public virtual void Stop()
        {
            IsRunning = false;
        }
        
        public virtual void Update()
        {
            
        }
        
        protected void SetCompleted()
        {
            IsRunning = false;
            // Saved before the event, so handlers already see HasBeenCompleted as true.
            dataPacket.Set(StateType, true);
            localDataManager.Save(dataPacket);
            StateCompletedEvent(this);
        }
        
        /// <summary>
        /// Nothing is saved, so with the base CanStart the service's follow-up pass starts this
        /// state again at once.
        /// </summary>
        protected virtual void Cancel()
        {
            IsRunning = false;
            StateCancelledEvent(this);
        }
        
    }
}
