/*
 * Runs WinForms type editors on a UI thread through UIThread.Run, and answers their modal windows
 * through ModalBoxes.Run, which passes each form that is shown to a callback. One test drives a
 * dialog editor through the editor service. Another checks where UITypeEditorForm places a
 * too-wide drop-down beside a cell near the screen's bottom-right corner. The last checks which
 * type names TypeResolutionService resolves.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using BriviNex.BaseLib.Browsing;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;
using Xunit;

namespace BriviNex.Tests.PresentationDesign
{
    /// <summary>
    /// WinForms UITypeEditors run from the WPF designer: a modal editor's dialog through the
    /// editor service, the form that holds a drop-down editor's control next to its cell, and the
    /// types that the editors may create.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// A minimal modal editor: it shows a form with one TextBox through
        /// IWindowsFormsEditorService, and returns the typed text on OK or the value it was given
        /// otherwise.
        /// </summary>
        private class TextEditor : UITypeEditor
        {
            public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
            {
                var service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                using (var form = new Form())
                {
                    var box = new TextBox { Text = (string)value };
                    form.Controls.Add(box);
                    return service.ShowDialog(form) == DialogResult.OK ? box.Text : value;
                }
            }
        }

        [Fact]
        public void AModalEditorsDialog_GivesTheValueEntered()
        {
            UIThread.Run(() =>
            {
                var provider = new EditorServiceProvider(new WindowsFormsEditorService());
                object value = null;
                // The callback fills in the box and sets DialogResult to OK, which closes the
                // modal form, so EditValue returns "new".
                ModalBoxes.Run(() => value = new TextEditor().EditValue(null, provider, "old"), form =>
                {
                    form.Controls.OfType<TextBox>().Single().Text = "new";
                    form.DialogResult = DialogResult.OK;
                });
                Assert.Equal("new", value);
            });
        }

        [Fact]
        public void ADropDownWiderThanTheScreen_IsNarrowedToTheWorkingArea_AndGoesAboveACellAtTheBottom()
        {
            UIThread.Run(() =>
            {
                // The working area of the screen that contains the origin is the bound the
                // drop-down must fit in.
                Rectangle area = Screen.GetWorkingArea(Point.Empty), shown = Rectangle.Empty;
                // The cell sits 20 pixels above the bottom of the area, which leaves no room below
                // it for a 150-pixel list.
                var cell = new Rectangle(area.Right - 60, area.Bottom - 20, 50, 18);
                // The list is 100 pixels wider than the area, so the form must shrink to exactly
                // area.Width.
                using (var list = new ListBox { Size = new Size(area.Width + 100, 150) })
                using (var dropDown = new UITypeEditorForm(list, true, cell, "Create new"))
                    ModalBoxes.Run(() => dropDown.ShowDialog(), form =>
                    {
                        // The bounds are read while the form is shown, and closing the form ends
                        // ShowDialog.
                        shown = form.Bounds;
                        form.Close();
                    });
                Assert.Equal(area.Width, shown.Width);
                Assert.True(area.Contains(shown) && shown.Bottom <= cell.Top, shown + " in " + area + ", above " + cell);
            });
        }

        [Fact]
        public void TypesResolveFromTheReferenceAssembliesOnly_AndNotWhenForbidden()
        {
            var service = new TypeResolutionService();
            // Only referenced assemblies are searched, yet core types such as System.String still
            // resolve.
            service.ReferenceAssembly(typeof(RootBrowseNode).Assembly.GetName());
            Assert.Same(typeof(RootBrowseNode), service.GetType("BriviNex.BaseLib.Browsing.RootBrowseNode"));
            Assert.Same(typeof(string), service.GetType("System.String"));
            // With false, a name that does not resolve gives null; without it, it throws
            // TypeLoadException.
            Assert.Null(service.GetType("BriviNex.BaseLib.Forms.Common.ErrorBox", false)); // loaded, not referenced
            Assert.Throws<TypeLoadException>(() => service.GetType("BriviNex.BaseLib.Forms.Common.ErrorBox"));
            // ForbiddenTypes wins over references: a listed full name resolves to null although
            // its assembly is referenced.
            service.ForbiddenTypes.Add("BriviNex.BaseLib.Browsing.RootBrowseNode");
            Assert.Null(service.GetType("BriviNex.BaseLib.Browsing.RootBrowseNode"));
        }
    }
}
