/*
 * Inline property value editor whose only behavior is to take its display template from the shared
 * editor resources.
 */
using Microsoft.Windows.Design.PropertyEditing;
using JetBrains.Annotations;
using BriviNex.BaseLib.Presentation.Design.ComponentModel;

namespace BriviNex.BaseLib.Presentation.Design.LiveBinding
{
    internal class OnlineDesignEditor : PropertyValueEditor
    {
        public OnlineDesignEditor()
        {
            // Field initializers run before the constructor body, so _editorResources already
            // exists here; the as cast leaves the template null if the resource is not a
            // DataTemplate.
            this.InlineEditorTemplate = this._editorResources["OnlineDesignEditorTemplate"] as System.Windows.DataTemplate;
        }

        #region Private Fields

        [NotNull]
        private readonly EditorResources _editorResources = new();

        #endregion

        #region Object Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
