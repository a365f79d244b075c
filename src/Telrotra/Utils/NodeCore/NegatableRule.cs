/*
 * Base for rules whose result and display name can be flipped by the serialized negate flag;
 * subclasses supply RegularValid, and the sealed overrides choose the regular or the negated form.
 */
using UnityEngine;

namespace Telrotra.Utils.NodeCore
{
	public abstract class NegatableRule : Rule
	{
		[SerializeField] protected bool negate = false;
		
		public sealed override string DisplayName { get { return negate ? NegatedDisplayName : RegularDisplayName; } }
		public sealed override bool Valid
		{
            get { return negate ? NegatedValid : RegularValid; }
		}
		
		protected virtual string RegularDisplayName { get { return base.DisplayName; } }
		
		protected virtual string NegatedDisplayName { get { return "NOT " + RegularDisplayName; } }
		
		protected virtual bool NegatedValid { get { return !RegularValid; } }

        protected abstract bool RegularValid { get; }
    }
}
