using System;
using System.IO;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Forms.Browsing.Specialized.Internal
{
    /// <summary>
    /// What the file system browse control is given and gives back: the current file or folder.
    /// </summary>
    public class FileSystemBrowseInputsOutputs
    {
        [CanBeNull] private FileSystemInfo _currentInfo;

        /// <summary>
        /// The current file or folder. Setting it browses there.
        /// </summary>
        [CanBeNull]
        public FileSystemInfo CurrentInfo
        {
            get { return _currentInfo; }
            set
            {
                _currentInfo = value;
                CurrentInfoChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raised after <see cref="CurrentInfo"/> is set.
        /// </summary>
        public event EventHandler CurrentInfoChanged;
    }
}
