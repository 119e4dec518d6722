/*
 * Ties a designer transaction to a DesignerHost. Commit and cancel both call the host's closing
 * and then closed handler with the commit flag, and the closed handler pops the host's transaction
 * stack. The base DesignerTransaction invokes OnCommit from Commit and OnCancel from Cancel.
 */
using System;
using JetBrains.Annotations;

using BriviNex.BaseLib.Diagnostics;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    internal class HostDesignerTransaction : System.ComponentModel.Design.DesignerTransaction
    {
        #region Private Fields

        [NotNull]
        private readonly DesignerHost _host;

        #endregion


        #region Constructors and Destructors

        public HostDesignerTransaction([NotNull] DesignerHost host)
        {
            _host = host;
        }

        /// <summary>
        /// The description passes through Check.PassThroughNonNull before reaching the base
        /// constructor. DesignerHost.CreateTransaction uses this overload only when a description
        /// is given.
        /// </summary>
        public HostDesignerTransaction([NotNull] DesignerHost host, [NotNull] string description)
            : base(Check.PassThroughNonNull(description, nameof(description)))
        {
            _host = host;
        }

        #endregion


        #region Protected Methods

        protected override void OnCommit()
        {
            // Closing is raised before closed because the closed handler pops the stack. Closing
            // therefore still sees this transaction counted.
            _host.OnTransactionClosing(true);
            _host.OnTransactionClosed(true);
        }

        protected override void OnCancel()
        {
            _host.OnTransactionClosing(false);
            _host.OnTransactionClosed(false);
        }

        #endregion


        #region Object Invariant

        [UsedImplicitly]
        private void ObjectInvariant()
        {
        }

        #endregion
    }
}
