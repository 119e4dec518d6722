using System;

namespace BriviNex.BaseLib.Annotations
{
    /// <summary>
    /// Marks a class that can be opened in a visual designer.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DesignableAttribute : Attribute
    {
    }
}
