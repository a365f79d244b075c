// Stand-in of the I2 Localization plug-in (I2.Loc): marks a string field as holding a term (an inspector drop-down in Unity).
using UnityEngine;

namespace I2.Loc
{
    public class TermsPopupAttribute : PropertyAttribute
    {
        /// <summary>Limits the terms offered to those that start with it; empty offers all.</summary>
        public readonly string Filter;

        public TermsPopupAttribute(string filter = null)
        {
            Filter = filter;
        }
    }
}
