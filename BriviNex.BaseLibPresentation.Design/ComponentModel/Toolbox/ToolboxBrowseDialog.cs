using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Design;
using JetBrains.Annotations;
using BriviNex.BaseLib.Annotations;
using BriviNex.BaseLib.Forms.Browsing.Generalized;
using BriviNex.BaseLib.Forms.Browsing.Parts;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    /// <summary>
    /// Displays a dialog box from which the user can select a toolbox item.
    /// </summary>
    [Serializable, CLSCompliant(true)]
    [Description("Displays a dialog box from which the user can select a toolbox item.")]
    [Designable(false)]
    [System.ComponentModel.ToolboxItem(false)]
    internal class ToolboxBrowseDialog : BrowseDialog
    {
        #region Construction

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolboxBrowseDialog()
        {
            // Both constructors must run Construct so that Inputs, InputsOutputs and BrowseSupport
            // are never null.
            Construct();
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public ToolboxBrowseDialog([NotNull] IContainer container)
        {
            Construct();
            // The component is added to the container after construction so that it is fully set
            // up before the container sees it.
            container.Add(this);
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Returns an object that contains all options that further parametrize and affect how the browsing is performed.
        /// </summary>
        [Category("Browsing")]
        [Description("Contains inputs to the browsing.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotNull]
        public ToolboxBrowseInputs Inputs
        {
            get { return _inputs; }
            // ReSharper disable once UnusedMember.Local
            private set { _inputs = value; }
        }

        /// <summary>
        /// Returns an object that contains all input/output options that further parametrize and affect how the browsing is performed.
        /// </summary>
        [Category("Browsing")]
        [Description("Contains inputs/outputs to/from the browsing.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [NotNull]
        public ToolboxBrowseInputsOutputs InputsOutputs
        {
            get { return _inputsOutputs; }
            // ReSharper disable once UnusedMember.Local
            private set { _inputsOutputs = value; }
        }

        #endregion

        #region Protected properties

        /// <summary>
        /// Provides access to the underlying browsing support object.
        /// </summary>
        [NotNull]
        protected new ToolboxBrowseSupport BrowseSupport
        {
            // The cast holds because Construct always installs a ToolboxBrowseSupport. Setting any
            // other type through the base property would make this getter throw.
            get { return (ToolboxBrowseSupport)base.BrowseSupport; }
            set { base.BrowseSupport = value; }
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Sets up all aspects of the form.
        /// </summary>
        protected override void SetupForm(BrowseNodesForm browseNodesForm, bool refreshAppearance)
        {
            base.SetupForm(browseNodesForm, refreshAppearance);
        }

        /// <summary>
        /// Retrieves results of the browsing.
        /// </summary>
        protected override void RetrieveResults(BrowseNodesForm browseNodesForm)
        {
            // The base results are retrieved first, and then the current path is turned into the
            // chosen item.
            base.RetrieveResults(browseNodesForm);

            BrowseSupport.RetrieveToolboxItem(browseNodesForm.CurrentPath, out var toolboxItem);
            // The output is overwritten every time, including with whatever RetrieveToolboxItem
            // gives when no item is selected.
            InputsOutputs.CurrentToolboxItem = toolboxItem;
        }
        #endregion

        #region Private methods

        private void Construct()
        {
            Inputs = new ToolboxBrowseInputs();
            InputsOutputs = new ToolboxBrowseInputsOutputs();
            // The support object gets these exact instances. ResetInputs and ResetInputsOutputs
            // later swap in the Default objects without updating it.
            BrowseSupport = new ToolboxBrowseSupport(Inputs, InputsOutputs);
        }

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        private void ResetInputsOutputs()
        {
            InputsOutputs = ToolboxBrowseInputsOutputs.Default;
        }

        /// <summary>
        /// The designer uses these ShouldSerialize and Reset pairs by naming convention, and
        /// compares against Default by reference.
        /// </summary>
        private bool ShouldSerializeInputsOutputs()
        {
            return InputsOutputs != ToolboxBrowseInputsOutputs.Default;
        }

        private void ResetInputs()
        {
            Inputs = ToolboxBrowseInputs.Default;
        }

        private bool ShouldSerializeInputs()
        {
            return Inputs != ToolboxBrowseInputs.Default;
        }

        #endregion

        #region Private fields

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [NotNull]
        private ToolboxBrowseInputs _inputs;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [NotNull]
        private ToolboxBrowseInputsOutputs _inputsOutputs;

        #endregion
    }
}
