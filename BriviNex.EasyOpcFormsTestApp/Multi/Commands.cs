/*
 * Static entry points that each create one test form and show it without blocking. One shows the
 * composite live-binding form; the other shows a dialogs form filled with dialog types.
 */
using BriviNex.BaseLib.Forms.Testing;
using BriviNex.BaseLib.Collections.Generic.Extensions;

namespace BriviNex.EasyOpcFormsTestApp.Multi
{
    internal static class Commands
    {
        /// <summary>
        /// Shows the composite live binding test form.
        /// </summary>
        internal static void CompositeLiveBinding()
        {
            CompositeLiveBindingForm form = new CompositeLiveBindingForm();
            form.Show();
        }

        internal static void Dialogs()
        {
            // Scans the assembly that defines UABrowseDialog for its concrete dialog types, which
            // are added to the form's Types collection before the form is shown.
            var types = DialogsForm.GetConcreteDialogTypes(
                typeof (BriviNex.EasyOpc.UA.Forms.Browsing.UABrowseDialog).Assembly);

            var testForm = new DialogsForm();
            testForm.Types.AddRange(types);
            testForm.Show();
        }
    }
}
