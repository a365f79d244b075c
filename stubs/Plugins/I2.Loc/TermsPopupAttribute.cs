// Stand-in of the I2 Localization plug-in (I2.Loc): marks a string field as holding a term (an inspector drop-down in Unity). It
// changes nothing at run time.
using UnityEngine;

namespace I2.Loc
{
    public class TermsPopupAttribute : PropertyAttribute
    {
        /// <param name="filter">Limits the terms offered to those that start with it; empty offers all.</param>
        public TermsPopupAttribute(string filter = null)
        {
        }
    }
}
