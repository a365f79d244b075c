using System;

namespace Telrotra.Utils.Services
{
    /// <summary>
    /// Marks a class for start-up bootstrapping. Priority defaults to 0.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class BootstrapAttribute : Attribute
    {
        public int Priority { get; set; }

        public BootstrapAttribute(int priority = 0)
        {
            Priority = priority;
        }

        /// <summary>
        /// GLOBAL, the only kind, is what GlobalServiceLocator does for every IBootstrapService,
        /// so the type changes nothing; the priority starts at 0 and is set by name.
        /// </summary>
        public BootstrapAttribute(Bootstrapper.BootstrapType type) : this(0)
        {
        }
    }
}
