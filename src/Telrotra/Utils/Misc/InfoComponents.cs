using System;
using System.Collections;
using System.Collections.Generic;

namespace Telrotra.Utils.Misc
{
	/// <summary>
	/// Container de informações.
	/// </summary>
	public class InfoComponents<T> : IEnumerable<T> where T : IInfoComponent
	{
		/// <summary>
		/// Conjunto de informações.
		/// </summary>
		private List<T> _components;

		/// <summary>
		/// Conjunto de informações.
		/// </summary>
		private List<T> components
		{
			// Never returns null. The list is created on first access.
			get
			{
				if (this._components == null)
				{
					this._components = new List<T>();
				}

				return this._components;
			}
		}

		/// <summary>
		/// Components are added in the given order. A repeated type throws during construction.
		/// </summary>
		public InfoComponents(params T[] infoComponents)
		{
			foreach(var component in infoComponents)
			{
				AddInfoComponent(component);
			}
		}

		/// <summary>
		/// Recupera um novo enumerador.
		/// </summary>
		/// <returns>O enumerador.</returns>
		public IEnumerator<T> GetEnumerator()
		{
			return this.components.GetEnumerator();
		}

		/// <summary>
		/// Recupera a primeira informação de um tipo.
		/// </summary>
		/// <typeparam name="U">Tipo da informação.</typeparam>
		/// <returns>Informação se encontrada, nula caso contrário.</returns>
		public U GetInfo<U>() where U : class
		{
			// Matching uses "as", so subclasses and interface implementers also match. The first
			// one in insertion order wins, unlike GetInfo(Type), which needs the exact type.
			foreach (var info in this.components)
			{
				var castInfo = info as U;
				if (castInfo != null)
				{
					return castInfo;
				}
			}
			return null;
		}

		/// <summary>
		/// Recupera as informações de um tipo.
		/// </summary>
		/// <typeparam name="U">Tipo da informação.</typeparam>
		/// <returns>Informações se encontrada, vazio caso contrário.</returns>
		public IEnumerable<U> GetInfos<U>() where U : class
		{
			// Evaluated lazily. Adding a component while this sequence is being enumerated throws.
			foreach (var info in this.components)
			{
				var castInfo = info as U;
				if (castInfo != null)
				{
					yield return castInfo;
				}
			}
		}

		/// <summary>
		/// Recupera a primeira informação do tipo passado.
		/// </summary>
		/// <param name="type">Tipo da informação.</param>
		/// <returns>Informação se encontrada, vazio caso contrário.</returns>
		public T GetInfo(Type type)
		{
			foreach (var info in this.components)
			{
				// Matches the exact runtime type only, so a subclass of type isn't found.
				if (info.GetType() == type)
				{
					return info;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Recupera as informações do tipo passado.
		/// </summary>
		/// <param name="type">Tipo da informação.</param>
		/// <returns>Informação se encontrada, vazio caso contrário.</returns>
		public IEnumerable<T> GetInfos(Type type)
		{
			foreach (var info in this.components)
			{
				if (info.GetType() == type)
				{
					yield return info;
				}
			}
		}

		/// <summary>
		/// Adiciona uma nova informação.
		/// </summary>
		/// <param name="component">Informação a ser adicionada.</param>
		public void AddInfoComponent(T component)
		{
			// At most one component per exact runtime type is allowed. A base type and its
			// subclass can both be present, and GetInfo<Base>() then returns whichever was added
			// first.
			foreach (var info in this.components)
			{
				if (info.GetType() == component.GetType())
				{
					throw new Exception($"A component of type '{info.GetType()}' is already present!");
				}
			}

			this.components.Add(component);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
