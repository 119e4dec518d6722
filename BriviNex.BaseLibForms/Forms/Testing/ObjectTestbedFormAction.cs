namespace BriviNex.BaseLib.Forms.Testing
{
    /// <summary>
    /// What an <see cref="ObjectTestbedForm"/> does when it is first shown.
    /// </summary>
    public enum ObjectTestbedFormAction
    {
        /// <summary>
        /// Nothing: the form waits for the user.
        /// </summary>
        None,

        /// <summary>
        /// Runs the chosen method on the current instance and shows the result.
        /// </summary>
        ExecuteCurrentInstanceMethod,
    }
}
