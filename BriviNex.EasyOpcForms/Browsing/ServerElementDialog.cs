using System.ComponentModel;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace BriviNex.EasyOpc.Forms.Browsing
{
    /// <summary>
    /// The base of the dialogs that let the user choose an element of an OPC Classic server.
    /// </summary>
    public abstract class ServerElementDialog : CommonDialog
    {
        [NotNull] private ServerDescriptor _serverDescriptor = new ServerDescriptor();

        /// <summary>
        /// The server whose elements are listed. The dialog keeps a copy of the descriptor set, and
        /// gives that copy, which may be changed in place.
        /// </summary>
        [NotNull]
        [TypeConverter(typeof(TextConverter<ServerDescriptor>))]
        public ServerDescriptor ServerDescriptor
        {
            get => _serverDescriptor;
            set => _serverDescriptor = new ServerDescriptor(value);
        }

        public override void Reset()
        {
            _serverDescriptor = new ServerDescriptor();
        }
    }
}
