using System.Collections;
using UnityEngine;

namespace Telrotra.Utils.Services {

	/// <summary>
	/// Interface for coroutine execution. Useful when performing asynchronous tasks.
	/// </summary>
	public interface ICoroutineService : IService {

		/// <summary>
		/// Coroutines are grouped by context so StopContext can stop them all together; contextName
		/// is only a label.
		/// </summary>
		Coroutine StartCoroutine(IEnumerator coroutine, object context, string contextName = "");
		void StartContext(object context);
		bool HasContext(object context);
		void StopContext(object context);
	}
}
