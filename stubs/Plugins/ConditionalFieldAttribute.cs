// Stand-in of the open-source ConditionalField inspector attribute: in Unity's inspector the field is shown only while
// the named field holds true. It changes nothing at run time.
using UnityEngine;

public class ConditionalFieldAttribute : PropertyAttribute
{
    /// <param name="fieldToCheck">The name of the bool field that the marked field depends on.</param>
    public ConditionalFieldAttribute(string fieldToCheck)
    {
    }
}
