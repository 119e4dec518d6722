using System;
using System.Collections;
using System.Drawing.Design;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// A plain copy of a toolbox item, of whatever type, that can be returned from the isolated
    /// domain that scanned it: it has only the item's properties, its own ones (e.g. the category)
    /// included, and its type is known to both domains.
    /// </summary>
    [Serializable]
    internal class CrossDomainToolboxItem : ToolboxItem
    {
        private const string NamesName = "PropertyNames";
        private const string ValuesName = "PropertyValues";

        public CrossDomainToolboxItem([NotNull] ToolboxItem toolboxItem)
        {
            foreach (DictionaryEntry property in toolboxItem.Properties)
                Properties[property.Key] = property.Value;
        }

        private CrossDomainToolboxItem([NotNull] SerializationInfo info, StreamingContext context)
        {
            // Arrays, whose items are there already when this runs (a dictionary is filled later).
            var names = (string[])info.GetValue(NamesName, typeof(string[]));
            var values = (object[])info.GetValue(ValuesName, typeof(object[]));
            for (int index = 0; index < names.Length; index++)
                Properties[names[index]] = values[index];
        }

        /// <summary>
        /// Writes all the properties, since a ToolboxItem may write only those it knows.
        /// </summary>
        protected override void Serialize(SerializationInfo info, StreamingContext context)
        {
            var names = new string[Properties.Count];
            var values = new object[Properties.Count];
            Properties.Keys.CopyTo(names, 0);
            Properties.Values.CopyTo(values, 0);
            info.AddValue(NamesName, names);
            info.AddValue(ValuesName, values);
        }
    }
}
