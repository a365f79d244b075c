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
    }
}
