/*
 * Supplies a drop-down editor that lets a property grid user pick an event subcondition name.
 * EditValue reads the server descriptor, category ID and condition name from the context, falling
 * back to RecentValues, and looks up the condition with an EasyAEClient. It then lists the
 * condition's subcondition names in a ListBox hosted by the editor service. The chosen name is
 * returned and stored in RecentValues. Any missing input, or closing without a selection, returns
 * the incoming value unchanged.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Design;
using System.Security;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using JetBrains.Annotations;

using BriviNex.BaseLib.Design;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Extensions;
using BriviNex.BaseLib.Testing;

using BriviNex.EasyOpc.AlarmsAndEvents;
using BriviNex.EasyOpc.AlarmsAndEvents.AddressSpace;
using BriviNex.EasyOpc.AlarmsAndEvents.Extensions;
using BriviNex.EasyOpc.Design.Properties;

// ReSharper disable PartialTypeWithSinglePart
// ReSharper disable RedundantNameQualifier
namespace BriviNex.EasyOpc.Design.AlarmsAndEvents
// ReSharper restore RedundantNameQualifier
{
    // ------------------------------------------------------------------------

    /// <summary>
    /// Provides values of the "AESubcondition" property.
    /// </summary>
    /// <exclude/>
    // NOTE: can't be internal because this causes
    // System.MethodAccessException("Type 'xxx' was not verified") at design type, for some reason.
    [CLSCompliant(false)]
    [Tester("BriviNex.UnitTestLib.Testers.DefaultCtorTester, " + BriviNex.BaseLib.AssemblyNames.UnitTestLib)]
    public class AESubconditionEditor : CommonUITypeEditor
    {
        /// <summary>
        /// Set on each EditValue call so the selection and Escape handlers can close the drop-down;
        /// it stays null when the provider offers no editor service.
        /// </summary>
        [CanBeNull]
        private IWindowsFormsEditorService _editorService;

        [SecuritySafeCritical]
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (provider == null)
            {
                return value;
            }

            _editorService = provider.GetService<IWindowsFormsEditorService>();

            if (_editorService == null)
            {
                return value;
            }

            ServerDescriptor serverDescriptor = BriviNex.EasyOpc.Design.RecentValues.ServerDescriptor;
            // The recent server descriptor is only a default; a "ServerDescriptor" property found
            // in the context replaces it.
            provider.FindPropertyValueInContext("ServerDescriptor", ref serverDescriptor);
            if (serverDescriptor == null)
            {
                return value;
            }

            long categoryId = RecentValues.CategoryId;
            // Both property names are tried; a result of zero means no category is known, so
            // nothing can be listed.
            provider.FindPropertyValueInContext(new string[] {"CategoryId", "AECategoryId"}, ref categoryId);
            if (categoryId == 0)
            {
                return value;
            }

            string conditionName = RecentValues.ConditionName;
            provider.FindPropertyValueInContext(new string[] {"ConditionName", "AEConditionName"}, ref conditionName);
            if (conditionName == null)
            {
                return value;
            }

            AEConditionElement element;

            // The client is disposed as soon as the lookup ends, and only the returned element is
            // used afterwards; an unknown condition leaves the value as it was.
            using (EasyAEClient client = new EasyAEClient())
            {
                if (!client.FindEventCondition(serverDescriptor, categoryId, conditionName, out element))
                {
                    return value;
                }
            }

            // A non-string value becomes null, so no item is preselected.
            string subconditionName = value as string;

            // Create our own list box.
            using (ListBox listBox = new ListBox())
            {
                listBox.BorderStyle = BorderStyle.None;
                listBox.HorizontalScrollbar = false;
                listBox.SelectedIndexChanged += new EventHandler(ListBox_ItemSelected);
                // Mono: its PropertyGrid's drop-down does not close on Escape (its loop handles only
                // clicks, and hands keys to the list), so the list closes itself.
                listBox.KeyDown += (sender, e) =>
                {
                    if (e.KeyCode == Keys.Escape)
                        _editorService.CloseDropDown();
                };

                listBox.Items.AddRange(element.SubconditionNames);

                if (subconditionName != null)
                {
                    // FindStringExact returns -1 for a name that is not in the list, which leaves
                    // no item selected.
                    listBox.SelectedIndex = listBox.FindStringExact(subconditionName);
                }

                // Returns once the drop-down closes, whether by a selection, Escape, or a click
                // elsewhere.
                _editorService.DropDownControl(listBox);

                // Closing without choosing leaves SelectedItem null unless an item was
                // preselected; in that case the preselected name is returned.
                if (listBox.SelectedItem == null)
                {
                    return value;
                }

                subconditionName = (string) listBox.SelectedItem;

                // Synchronize recent indication source with the selected property value
                RecentValues.SubconditionName = subconditionName;

                return subconditionName;
            }
        }

        /// <exclude/>
        [SecuritySafeCritical]
        public override UITypeEditorEditStyle GetEditStyle([CanBeNull] ITypeDescriptorContext context)
        {
            // DropDown style makes the grid show an arrow button that calls EditValue.
            return UITypeEditorEditStyle.DropDown;
        }

        /// <summary>
        /// Runs on any selection change, so a single click both picks an item and closes the list.
        /// </summary>
        private void ListBox_ItemSelected([NotNull] object sender, [NotNull] EventArgs e)
        {
            if (_editorService != null)
            {
                _editorService.CloseDropDown();
            }
        }
    }

    // ------------------------------------------------------------------------
}
// ----------------------------------------------------------------------------
