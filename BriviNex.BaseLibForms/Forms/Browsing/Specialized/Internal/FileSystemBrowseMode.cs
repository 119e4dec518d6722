namespace BriviNex.BaseLib.Forms.Browsing.Specialized.Internal
{
    /// <summary>
    /// How the file system browse control shows the entries.
    /// </summary>
    public class FileSystemBrowseMode
    {
        /// <summary>
        /// Whether file names are shown with their extensions.
        /// </summary>
        public bool ShowExtensions { get; set; } = true;

        /// <summary>
        /// Whether the list shows the folders (branches) beside the files; the tree always shows
        /// them.
        /// </summary>
        public bool ShowListBranches { get; set; } = true;
    }
}
