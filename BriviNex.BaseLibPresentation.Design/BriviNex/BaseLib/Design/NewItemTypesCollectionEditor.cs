using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JetBrains.Annotations;
using Microsoft.Windows.Design.PropertyEditing;
using BriviNex.BaseLib.Drawing;

namespace BriviNex.BaseLib.Design
{
    /// <summary>
    /// The item that a collection editor's user removed.
    /// </summary>
    public class InstanceEventArgs : EventArgs
    {
        public InstanceEventArgs([CanBeNull] object instance)
        {
            Instance = instance;
        }

        [CanBeNull]
        public object Instance { get; }
    }

    /// <summary>
    /// A collection editor that offers the types of new items given for the collection's type or
    /// property.
    /// </summary>
    public class NewItemTypesCollectionEditor : CollectionEditor
    {
        private readonly SizeF _sizeFactor = new SizeF(1, 1);

        public NewItemTypesCollectionEditor([NotNull] Type type)
            : base(type)
        {
        }

        public NewItemTypesCollectionEditor([NotNull] Type type, SizeF sizeFactor)
            : base(type)
        {
            _sizeFactor = sizeFactor;
        }

        /// <summary>
        /// Raised for each item that the user removed, when the dialog closes with OK.
        /// </summary>
        public event EventHandler<InstanceEventArgs> InstanceRemoved;

        /// <summary>
        /// Gives the images of the items in the list of members.
        /// </summary>
        [CanBeNull]
        public IItemPresentation ItemPresentation { get; set; }

        /// <summary>
        /// Whether the dialog of the last edit was cancelled.
        /// </summary>
        public bool ChangesCanceled { get; private set; }

        /// <summary>
        /// The dialog, sized by the size factor and captioned by the property's
        /// CollectionEditorParameters; its list of members shows the items' images.
        /// </summary>
        protected override CollectionForm CreateCollectionForm()
        {
            // Mono's editor takes its new item types in its constructor, before it has the
            // context whose property gives them.
            typeof(CollectionEditor).GetField("newItemTypes", BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(this, CreateNewItemTypes());
            CollectionForm form = base.CreateCollectionForm();
            ChangesCanceled = false;
            form.Size = new Size((int)(form.Width * _sizeFactor.Width), (int)(form.Height * _sizeFactor.Height));
            var parameters = Context?.PropertyDescriptor?.Attributes[typeof(CollectionEditorParametersAttribute)] as CollectionEditorParametersAttribute;
            if (parameters?.Title != null)
                form.Text = parameters.Title;
            if (parameters?.MembersLabel != null && form.Controls.Find("membersLabel", true).FirstOrDefault() is Label label)
                label.Text = parameters.MembersLabel;
            if (ItemPresentation != null && form.Controls.Find("listbox", true).FirstOrDefault() is ListBox list)
                DrawImages(list, ItemPresentation);
            form.FormClosed += (sender, e) => ChangesCanceled = form.DialogResult != DialogResult.OK;
            return form;
        }

        /// <summary>
        /// The types of the property's NewItemTypesAttribute where it has one, else the
        /// collection's item type.
        /// </summary>
        protected override Type[] CreateNewItemTypes()
        {
            var attribute = Context?.PropertyDescriptor?.Attributes[typeof(NewItemTypesAttribute)] as NewItemTypesAttribute;
            return attribute?.Types.ToArray() ?? base.CreateNewItemTypes();
        }

        protected override void DestroyInstance(object instance)
        {
            InstanceRemoved?.Invoke(this, new InstanceEventArgs(instance));
            base.DestroyInstance(instance);
        }

        private static void DrawImages([NotNull] ListBox list, [NotNull] IItemPresentation presentation)
        {
            list.DrawMode = DrawMode.OwnerDrawFixed;
            list.DrawItem += (sender, e) =>
            {
                if (e.Index < 0)
                    return;
                e.DrawBackground();
                object item = list.Items[e.Index];
                // The dialog lists its own wrappers of the items.
                object value = item.GetType().GetProperty("Value", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(item) ?? item;
                Bitmap image = presentation.GetImage(value);
                int x = e.Bounds.X + 2;
                if (image != null)
                {
                    e.Graphics.DrawImage(image, x, e.Bounds.Y, e.Bounds.Height, e.Bounds.Height);
                    x += e.Bounds.Height + 2;
                }
                TextRenderer.DrawText(e.Graphics, list.GetItemText(item), e.Font, new Point(x, e.Bounds.Y), e.ForeColor);
                e.DrawFocusRectangle();
            };
        }

        /// <returns>The types of new items of a collection of the type: its item type, when it
        /// can be created; null when there is none.</returns>
        [CanBeNull]
        public static Type[] GetNewItemTypes([NotNull] Type type)
        {
            // As the collection editor does: the type of the collection's indexer.
            Type itemType = type.GetProperty("Item", new[] { typeof(int) })?.PropertyType;
            if (itemType == null || itemType == typeof(object) || itemType.IsAbstract || itemType.IsInterface)
                return null;
            return new[] { itemType };
        }

        /// <returns>The types of new items of the collection in the type's property; null when
        /// there is none.</returns>
        [CanBeNull]
        public static Type[] GetNewItemTypes([NotNull] Type type, [NotNull] string memberName)
        {
            Type propertyType = type.GetProperty(memberName, BindingFlags.Public | BindingFlags.Instance)?.PropertyType;
            return propertyType == null ? null : GetNewItemTypes(propertyType);
        }
    }
}
