/*
 * TargetProvider initializes itself lazily, the first time Target is read or set or Dispose runs,
 * and raises an event when the target changes. Dispose sets its flag before initializing, so any
 * target set during that late Initialize is ignored. The event starts with an empty handler, so
 * raising it needs no null check.
 */
using System;
using Telrotra.Utils.Events;
using Telrotra.Utils.Services;

namespace Telrotra.Utils.Entities
{
	[Serializable]
    public abstract class TargetProvider : ITargetProvider
    {
	    bool intialized = false;
	    bool disposed = false;

	    public event Action<IPositioned> OnTargetChangedEvent = (a) => { };

	    protected IPositioned currentTarget;

	    public virtual IPositioned Target
	    {
		    get
		    {
			    CheckInitialized();
			    return currentTarget;
			}

		    protected set
		    {
				CheckInitialized();
				// Setting the same value or setting after disposal raises no event.
				if(currentTarget != value && !disposed)
				{
					currentTarget = value;
					OnTargetChangedEvent(currentTarget);
				}
			}
	    }

	    public bool HasTarget
	    {
		    get
		    {
			    // Reading Target here also triggers initialization.
			    if (Target == null) return false;
			    if (disposed) return false;
				return true;
		    }
		}

	    protected void CheckInitialized()
	    {
		    if (!intialized)
		    {
			    intialized = true;
			    Initialize();
		    }
	    }

	    protected virtual void Initialize()
	    {

	    }

	    public virtual void Dispose()
	    {
		    disposed = true;
			CheckInitialized();
		    currentTarget = null;
	    }
    }
}
