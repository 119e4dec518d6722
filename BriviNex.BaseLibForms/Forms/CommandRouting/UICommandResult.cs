namespace BriviNex.BaseLib.Forms.CommandRouting
{
    /// <summary>
    /// What became of a command given to a <see cref="UICommandRouter"/>.
    /// </summary>
    public enum UICommandResult
    {
        /// <summary>
        /// No target has an enabled handler that handled the command.
        /// </summary>
        NotHandled,

        /// <summary>
        /// A target's handler handled the command.
        /// </summary>
        Handled,
    }
}
