// Stand-in for the Krypton toolkit's KryptonForm (third-party code that the suite embeds under a
// BriviNex namespace and that no registry serves): a plain form, without the toolkit's drawing,
// whose caption shows the extra text after the text.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace BriviNex.BaseLib.Forms.Krypton.Toolkit
{
    public class KryptonForm : Form
    {
        private string _text = "";
        private string _textExtra = "";
        private bool _updatingCaption;

        /// <summary>
        /// Text shown in the caption after the form's own text.
        /// </summary>
        [DefaultValue("")]
        public string TextExtra
        {
            get { return _textExtra; }
            set
            {
                _textExtra = value ?? "";
                UpdateCaption();
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // A text set from outside is the form's own text; the extra text goes after it.
            if (!_updatingCaption)
            {
                _text = Text;
                UpdateCaption();
            }
            base.OnTextChanged(e);
        }

        private void UpdateCaption()
        {
            _updatingCaption = true;
            try
            {
                Text = _textExtra.Length == 0 ? _text : _text + " - " + _textExtra;
            }
            finally
            {
                _updatingCaption = false;
            }
        }
    }
}
