using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// A collection editor whose form may be larger than the standard one, and may offer no
    /// moving of items up and down.
    /// </summary>
    public class CollectionEditor2 : CollectionEditor
    {
        public CollectionEditor2([NotNull] Type type)
            : base(type)
        {
        }

        /// <summary>
        /// How much larger than the standard one the form is; 1 by 1 by default.
        /// </summary>
        public SizeF SizeFactor { get; set; } = new SizeF(1, 1);

        /// <summary>
        /// Whether the form moves items up and down; true by default.
        /// </summary>
        public bool SupportOrdering { get; set; } = true;

        protected override CollectionForm CreateCollectionForm()
        {
            CollectionForm collectionForm = base.CreateCollectionForm();
            collectionForm.Size = new Size((int)(collectionForm.Width * SizeFactor.Width), (int)(collectionForm.Height * SizeFactor.Height));
            if (!SupportOrdering)
            {
                foreach (Button button in Descendants(collectionForm).OfType<Button>().Where(IsOrderingButton))
                    button.Visible = false;
            }
            return collectionForm;
        }

        /// <returns>The item's text; the name of its type where it has none. (Mono's form shows
        /// the type's name of any item without a Name property.)</returns>
        protected override string GetDisplayText(object value)
        {
            string text = value?.ToString();
            return string.IsNullOrEmpty(text) ? base.GetDisplayText(value) : text;
        }

        /// <summary>
        /// .NET's form names its buttons that move an item upButton and downButton; Mono's names
        /// none, and labels them Up and Dn.
        /// </summary>
        private static bool IsOrderingButton([NotNull] Button button)
        {
            return button.Name == "upButton" || button.Name == "downButton" || button.Text == "Up" || button.Text == "Dn";
        }

        [NotNull]
        private static IEnumerable<Control> Descendants([NotNull] Control control)
        {
            return control.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
