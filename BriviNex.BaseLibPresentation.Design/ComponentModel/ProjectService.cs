using System;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// The Visual Studio project of the designed XAML, for the services of a designer host (e.g.
    /// type converters that resolve types per project).
    /// </summary>
    internal class ProjectService
    {
        public ProjectService([NotNull] string projectName, [CanBeNull] Version projectVersion)
        {
            ProjectName = projectName;
            ProjectVersion = projectVersion;
        }

        [NotNull]
        public string ProjectName { get; }

        /// <summary>
        /// The version of the target framework of the project.
        /// </summary>
        [CanBeNull]
        public Version ProjectVersion { get; }
    }
}
