/*
 * Base for options persisted in their own data container: the constructor fetches that container,
 * hooks saving onto value changes, then loads the initial value.
 */
using Telrotra.Utils.Data;

namespace Telrotra.Utils.Options
{
	public abstract class SavedOption<T> : Option<T>, SavedOption
	{
		protected LocalDataManager localDataManager;
		protected IDataContainer data;

		/// <summary>
		/// The key comes from the concrete type name, e.g. Gamma uses "option_Gamma".
		/// </summary>
		public virtual string Identifier { get { return string.Format("option_{0}", GetType().Name); } }

		public virtual bool Exists { get { return data.ContainsKey(Identifier); } }

		protected SavedOption(IDataContainer data, LocalDataManager localDataManager)
		{
			this.localDataManager = localDataManager;
			// The option's container is fetched under Identifier, with a new DataContainer as
			// default, and the value is stored under the same key inside it.
			this.data = data.GetDataContainer(Identifier, new DataContainer(), true);
			ValueChangedEvent += Save;
			// Assigning the field directly skips OnValueChanged and saving; subclass constructor
			// bodies have not run yet at this point.
			value = GetInitialValue();
		}

		protected abstract T GetInitialValue();

		protected virtual void Save(T value)
		{
			// Every change writes the value and triggers a full LocalDataManager save.
			data.SetObject(Identifier, value);
			localDataManager.Save();
		}
	}

	/// <summary>
	/// Marks the options that OptionService creates with an (IDataContainer, LocalDataManager) constructor.
	/// </summary>
	public interface SavedOption
	{
	}
}
