using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Marks a property that sets how its object behaves rather than what it holds, e.g. the
    /// converter that resolves a reference; comparisons of values (ObjectUtilities.ValueEquals)
    /// leave it out.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class PropertyBehaviorAttribute : Attribute
    {
        public PropertyBehaviorAttribute(bool isBehavior)
        {
            IsBehavior = isBehavior;
        }

        public bool IsBehavior { get; }
    }
}
