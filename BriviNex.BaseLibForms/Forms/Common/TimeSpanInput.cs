using System;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Common
{
    /// <summary>
    /// Enters a time span in milliseconds as days, hours, minutes, seconds and milliseconds, or,
    /// where disabling is allowed, as disabled.
    /// </summary>
    public class TimeSpanInput : UserControl
    {
        private static readonly double[] UnitMilliseconds = { 86400000, 3600000, 60000, 1000, 1 };
        private static readonly string[] UnitNames = { "d", "h", "min", "s", "ms" };

        [NotNull] private readonly NumericUpDown[] _unitInputs = new NumericUpDown[UnitNames.Length];
        [NotNull] private readonly CheckBox _disabledCheckBox;
        private bool _allowDisabling;

        public TimeSpanInput()
        {
            int x = 3;
            for (var i = 0; i < UnitNames.Length; i++)
            {
                // Any unit may hold more than its next larger one (e.g. 90 s); Value adds them up.
                _unitInputs[i] = new NumericUpDown { Location = new Point(x, 3), Width = i == UnitNames.Length - 1 ? 60 : 40, Maximum = 1000000000 };
                var label = new Label { Text = UnitNames[i], Location = new Point(_unitInputs[i].Right + 1, 6), AutoSize = true };
                Controls.Add(_unitInputs[i]);
                Controls.Add(label);
                x = _unitInputs[i].Right + 30;
            }
            _disabledCheckBox = new CheckBox { Text = "&Disabled", Location = new Point(3, 30), AutoSize = true, Visible = false };
            _disabledCheckBox.CheckedChanged += (sender, e) =>
            {
                foreach (NumericUpDown unitInput in _unitInputs)
                    unitInput.Enabled = !_disabledCheckBox.Checked;
            };
            Controls.Add(_disabledCheckBox);
            Size = new Size(x, 30);
        }

        /// <summary>
        /// The least time, in milliseconds; 0 by default.
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// The greatest time, in milliseconds; Int32.MaxValue by default.
        /// </summary>
        public double MaxValue { get; set; } = int.MaxValue;

        /// <summary>
        /// The number of decimals of the milliseconds; 0 by default.
        /// </summary>
        public int LastUnitDecimalPlaces
        {
            get { return _unitInputs[UnitNames.Length - 1].DecimalPlaces; }
            set { _unitInputs[UnitNames.Length - 1].DecimalPlaces = value; }
        }

        /// <summary>
        /// Whether the time can be disabled (e.g. an infinite timeout), which gives
        /// <see cref="DisabledValue"/>.
        /// </summary>
        public bool AllowDisabling
        {
            get { return _allowDisabling; }
            set
            {
                _allowDisabling = value;
                _disabledCheckBox.Visible = value;
                Height = value ? 56 : 30;
            }
        }

        /// <summary>
        /// The value of a disabled time.
        /// </summary>
        public double DisabledValue { get; set; }

        /// <summary>
        /// The time in milliseconds: the units added up and kept within the range, or the disabled
        /// value. Setting it splits it into the units, the milliseconds rounded to their decimals.
        /// </summary>
        public double Value
        {
            get
            {
                if (AllowDisabling && _disabledCheckBox.Checked)
                    return DisabledValue;
                double milliseconds = 0;
                // The typed text: Mono's NumericUpDown loses a first keystroke into a box whose text was set unchanged.
                for (var i = 0; i < UnitNames.Length; i++)
                    milliseconds += (double)(decimal.TryParse(_unitInputs[i].Text, out decimal typed) ? typed : _unitInputs[i].Value) * UnitMilliseconds[i];
                return Math.Max(MinValue, Math.Min(MaxValue, milliseconds));
            }
            set
            {
                _disabledCheckBox.Checked = AllowDisabling && value == DisabledValue;
                double rest = _disabledCheckBox.Checked ? 0 : Math.Max(MinValue, Math.Min(MaxValue, value));
                for (var i = 0; i < UnitNames.Length - 1; i++)
                {
                    double units = Math.Floor(rest / UnitMilliseconds[i]);
                    _unitInputs[i].Value = (decimal)units;
                    rest -= units * UnitMilliseconds[i];
                }
                _unitInputs[UnitNames.Length - 1].Value = Math.Round((decimal)rest, LastUnitDecimalPlaces, MidpointRounding.AwayFromZero);
            }
        }
    }
}
