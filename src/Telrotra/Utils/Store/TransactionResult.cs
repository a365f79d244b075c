using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Telrotra.Utils.ErrorHandling;

namespace Telrotra.Utils.Store
{
	/// <summary>
	/// This is the object returned by the wallet's transaction checks and attempts.
	/// 
	/// It holds a list of ErrorObjects and can tell the caller if the transaction was successful or not.
	/// </summary>
	public class TransactionResult : IEnumerable<ErrorObject>
	{
		/// <summary>
		/// A result with no errors counts as success, so an empty result means the transaction
		/// passed.
		/// </summary>
		private List<ErrorObject> errors = new List<ErrorObject>();
		private List<IMetaData> meta = new List<IMetaData>();
		/// <summary>
		/// Returns true if the check failed
		/// </summary>
		/// <value><c>true</c> if has errors; otherwise, <c>false</c>.</value>
		public bool HasErrors
		{
			get
			{
				// Metadata never affects success. Only error objects do.
				return errors.Count > 0;
			}
		}
		/// <summary>
		/// Gets the enumerator of error objects.
		/// </summary>
		/// <returns>The enumerator.</returns>
		public IEnumerator<ErrorObject> GetEnumerator()
		{
			return errors.GetEnumerator();
		}
		/// <summary>
		/// Gets the error objects of a specific type (where T: ErrorObject).
		/// </summary>
		/// <returns>The error objects of type.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public IEnumerable<T> GetErrorObjectsOfType<T>() where T : class, ErrorObject
		{
			var rList = new List<T>();
			foreach (ErrorObject eo in errors)
			{
				T t_eo = eo as T;
				if (t_eo != null)
				{
					rList.Add(t_eo);
				}
			}
			return rList;
		}
		public T GetErrorObjectOfType<T>() where T : class, ErrorObject
		{
			foreach (ErrorObject eo in errors)
			{
				T t_eo = eo as T;
				if(t_eo != null)
				{
					// This returns the first match in insertion order, or null when there is none.
					return t_eo;
				}
			}
			return null;
		}
		/// <summary>
		/// Gets the meta datas of type.
		/// </summary>
		/// <returns>The meta datas of type.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public IEnumerable<T> GetMetaDatasOfType<T>() where T : class, IMetaData
		{
			var rList = new List<T>();
			foreach (IMetaData md in meta)
			{
				T t_md = md as T;
				if (t_md != null)
				{
					rList.Add(t_md);
				}
			}
			return rList;
		}
		/// <summary>
		/// Gets the meta data of type.
		/// </summary>
		/// <returns>The meta data of type.</returns>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public T GetMetaDataOfType<T>() where T : class, IMetaData
		{
			foreach (IMetaData md in meta)
			{
				T t_md = md as T;
				if (t_md != null)
				{
					return t_md;
				}
			}
			return null;
		}
		/// <summary>
		/// Adds the error object.
		/// </summary>
		/// <param name="errorObject">Error object.</param>
		public void AddErrorObject(ErrorObject errorObject)
		{
			errors.Add(errorObject);

		}
		/// <summary>
		/// Aggregate the specified result.
		/// </summary>
		/// <param name="result">Result.</param>
		public void Aggregate(TransactionResult result)
		{
			// Entries are appended without removing duplicates, so aggregating the same result
			// twice doubles its errors.
			errors.AddRange(result.errors);
			meta.AddRange(result.meta);
		}
		/// <summary>
		/// Adds the meta object.
		/// </summary>
		/// <param name="metaData">Meta data.</param>
		public void AddMetaObject(IMetaData metaData)
		{
			meta.Add(metaData);
		}
		/// <summary>
		/// Adds the meta object.
		/// </summary>
		/// <param name="metaData">Meta data.</param>
		public void AddMetaObject(params IMetaData[] metaData)
		{
			meta.AddRange(metaData);
		}
		/// <summary>
		/// Adds the meta object.
		/// </summary>
		/// <param name="metaData">Meta data.</param>
		public void AddMetaObject(IEnumerable<IMetaData> metaData)
		{
			meta.AddRange(metaData);
		}
		/// <summary>
		/// Puts the errors into a human readable format separated by commas.
		/// </summary>
		/// <returns>The string.</returns>
		public override string ToString()
		{
			// With no errors this gives an empty string.
			return string.Join(", ", (from eo in errors
									  select eo.ErrorMessage).ToArray());
		}
		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
