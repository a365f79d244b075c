using System;

namespace Telrotra.Utils.Options
{
	public abstract class Option
	{
		protected Option() { }
	}

	public abstract class Option<T> : Option, IValueProvider<T>
	{
		protected T value;

		//hack to initialize event with an empty function pointer to avoid having to check for nulled delegate when invoking
		public event Action<T> ValueChangedEvent = (T a) => { };

		protected abstract void OnValueChanged(T t);

		public T Value
		{
			get { return value; }
			set
			{
				// Equal values do nothing: no callback and no event.
				if (!Equals(this.value, value))
				{
					this.value = value;
					OnValueChanged(value);
					// OnValueChanged runs before subscribers. If it throws, the field keeps the
					// new value but the event never fires.
					ValueChangedEvent.Invoke(value);
				}
			}
		}

		protected virtual bool Equals(T a, T b)
		{
			// A null current value never compares equal, so assigning null over null still counts
			// as a change.
			return a?.Equals(b) == true;
		}
	}
}
