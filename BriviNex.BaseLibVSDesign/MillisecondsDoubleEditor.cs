using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Drawing.Design;
using BriviNex.BaseLib.Forms.Common;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// Edits a time in milliseconds, a Double, in a <see cref="TimeSpanInput"/> that drops down
    /// from the property. Enter accepts the time; Escape keeps the old one.
    /// </summary>
    public class MillisecondsDoubleEditor : CommonUITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle([CanBeNull] ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (context == null || !(provider?.GetService(typeof(IWindowsFormsEditorService)) is IWindowsFormsEditorService editorService))
                return value;
            using (var timeSpanInput = new TimeSpanInput())
            {
                InitializeTimeSpanInput(context, timeSpanInput);
                timeSpanInput.Value = ToMilliseconds(value);
                var cancelled = false;
                foreach (Control control in timeSpanInput.Controls)
                {
                    control.KeyDown += (sender, e) =>
                    {
                        if (e.KeyCode != Keys.Enter && e.KeyCode != Keys.Escape)
                            return;
                        cancelled = e.KeyCode == Keys.Escape;
                        editorService.CloseDropDown();
                    };
                }
                editorService.DropDownControl(timeSpanInput);
                return cancelled ? value : FromMilliseconds(timeSpanInput.Value);
            }
        }

        /// <summary>
        /// Sets the range, the decimals and the disabling of the input before it is shown.
        /// </summary>
        protected virtual void InitializeTimeSpanInput([NotNull] ITypeDescriptorContext context, [NotNull] TimeSpanInput timeSpanInput)
        {
        }

        /// <returns>The milliseconds of the edited value; 0 where it is none.</returns>
        protected virtual double ToMilliseconds([CanBeNull] object value)
        {
            return value is double milliseconds ? milliseconds : 0;
        }

        /// <returns>The edited value of the milliseconds entered.</returns>
        [NotNull]
        protected virtual object FromMilliseconds(double milliseconds)
        {
            return milliseconds;
        }
    }
}
