/*
 * Base for rules with overridable hooks. By default a rule is never valid, shows its runtime type
 * name, and its activation hooks do nothing.
 */
namespace Telrotra.Utils.NodeCore
{
    public abstract class Rule
    {
        public virtual bool Valid
        {
            get
            {
                return false;
            }
        }

        public virtual string DisplayName
        {
            get
            {
                return GetType().Name;
            }
        }

        public virtual void OnActivate()
        {

        }

        public virtual void OnDeactivate()
        {

        }
    }
}
