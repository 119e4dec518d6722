namespace BriviNex.EasyOpc.UA.Forms.Browsing
{
    /// <summary>
    /// Lets the user browse the address space of a server and choose a data node; the endpoint
    /// set before the dialog is shown is browsed first, and the node set then is selected.
    /// </summary>
    public class UADataDialog : UABrowseDialog
    {
    }
}
