using System;

namespace Telrotra.Utils.Parsing.JSON
{
    /// <summary>
    /// Marks a field, whatever its access and readonly or not, to be filled by JSON.ToObject.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class JsonSerializeFieldAttribute : Attribute
    {
    }
}
