/*
 * Supplies the save check for the base named-value collection dialog, which reopens the editor
 * with the edited values while the check returns false; here any non-null object set passes, so
 * one edit pass closes it.
 */
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using JetBrains.Annotations;
using BriviNex.BaseLib;

namespace BriviNex.BaseLib.Presentation.Design
{
    internal class ComponentBagEditor : NamedValueCollectionEditor
    {
        public override bool ValidateObjectsBeforeSave(IEnumerable<object> objects)
        {
            return ValidateComponents(objects);
        }

        // ReSharper disable once MemberCanBeMadeStatic.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public static bool ValidateComponents([NotNull] IEnumerable<object> objects)
        {
            Contract.Requires(objects != null);

            // Returning false here would keep the dialog reopening until the user cancels.
            return true;
        }
    }
}
