using System;
using Telrotra.Utils.Extensions;
using Telrotra.Utils.Logging;
using UnityEngine;

namespace Telrotra.Utils.Serialization
{
	/// <summary>
	/// Wrapper for polymorphic serialization: stores the full name of a concrete subtype of T and
	/// the JSON of that instance's serialized fields, and makes a new instance from them.
	/// </summary>
	[Serializable]
	public class SerializedClass<T> : ISerializedClass where T : class
	{
		[SerializeField]
		private string type;

		[SerializeField]
		private string identifier;

		/// <summary>
		/// JsonUtility form of the instance's serialized fields. Empty keeps the defaults that the
		/// type's constructor sets.
		/// </summary>
		[SerializeField]
		private string data;

		[SerializeField]
		private UnityEngine.Object serializationObject;

		[NonSerialized]
		private Type resolvedType;
		[NonSerialized]
		private string resolvedTypeName;

		/// <summary>
		/// Null when the stored name resolves to no loaded type.
		/// </summary>
		public Type DataType
		{
			get
			{
				if (resolvedTypeName != type)
				{
					resolvedTypeName = type;
					resolvedType = type.LoadType();
				}
				return resolvedType;
			}
		}

		public string Identifier => identifier;

		public UnityEngine.Object SerializationObject => serializationObject;

		/// <summary>
		/// A template holding the instance's type and a copy of its serialized fields, under a new
		/// identifier, for code that builds data.
		/// </summary>
		public static TTemplate From<TTemplate>(T instance, UnityEngine.Object serializationObject = null) where TTemplate : SerializedClass<T>, new()
		{
			return new TTemplate
			{
				type = instance.GetType().FullName,
				identifier = Guid.NewGuid().ToString("N"),
				data = JsonUtility.ToJson(instance),
				serializationObject = serializationObject
			};
		}

		/// <summary>
		/// A new instance of the stored type, with its parameterless constructor (which may be
		/// non-public), and the stored fields written over it. Null, after logging why, when the
		/// type is unknown, is not a concrete T, or cannot be built from the data.
		/// </summary>
		public T Instantiate()
		{
			Type dataType = DataType;
			if (dataType == null || dataType.IsAbstract || !typeof(T).IsAssignableFrom(dataType))
			{
				LogUtil.Error("[Serialization]", this, "Type '" + type + "' (ID: " + identifier + ") is not a concrete " + typeof(T).Name + " that can be instantiated.");
				return null;
			}

			try
			{
				T instance = (T)Activator.CreateInstance(dataType, true);
				if (!string.IsNullOrEmpty(data))
				{
					JsonUtility.FromJsonOverwrite(data, instance);
				}
				return instance;
			}
			catch (Exception e)
			{
				LogUtil.Error("[Serialization]", this, "Could not instantiate " + dataType.FullName + " (ID: " + identifier + "): " + e.Message);
				return null;
			}
		}
	}
}
