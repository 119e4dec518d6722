using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Navigation
{
    /// <summary>
    /// The path to an element in a browsed tree: the names of the elements from the top down.
    /// </summary>
    [Serializable]
    public class BrowsePath
    {
        public BrowsePath([NotNull] string[] elementNames)
        {
            ElementNames = elementNames;
        }

        [NotNull]
        public string[] ElementNames { get; }

        public override string ToString()
        {
            return string.Join("/", ElementNames);
        }
    }
}
