using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// The texts of the collection editor of a property: the caption of its dialog and the label
    /// of the list of members.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class CollectionEditorParametersAttribute : Attribute
    {
        [CanBeNull]
        public string Title { get; set; }

        [CanBeNull]
        public string MembersLabel { get; set; }
    }
}
