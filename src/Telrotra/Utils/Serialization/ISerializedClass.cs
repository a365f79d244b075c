using System;

namespace Telrotra.Utils.Serialization
{
	/// <summary>
	/// Simple interface for a serialized class. Used by templates to identify objects they can wrap in order to halt the serialization process.
	/// </summary>
	public interface ISerializedClass
	{
		Type DataType { get; }
		/// <summary>
		/// Identifier lets a template refer to the wrapped object without serializing it.
		/// </summary>
		string Identifier { get; }
	}
}
