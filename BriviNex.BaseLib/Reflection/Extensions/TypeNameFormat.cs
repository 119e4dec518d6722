namespace BriviNex.BaseLib.Reflection.Extensions
{
    /// <summary>
    /// How much of a type's name is written.
    /// </summary>
    public enum TypeNameFormat
    {
        /// <summary>The class name alone, e.g. "LogEntryEventArgs".</summary>
        ClassName,

        /// <summary>The namespace and the class name, e.g. "BriviNex.BaseLib.Instrumentation.LogEntryEventArgs".</summary>
        NamespaceAndClassName,
    }
}
