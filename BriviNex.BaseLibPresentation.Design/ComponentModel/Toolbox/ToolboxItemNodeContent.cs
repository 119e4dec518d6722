/*
 * Wraps a ToolboxItemNode as content that can be rendered as RTF, describing the item's name,
 * namespace, assembly, culture, version, company and directory. GetMedia is the entry point: for
 * the RTF media type it calls GetRichText with the caller's presentation scheme, or the default
 * scheme when none is given. GetRichText writes label and value pairs, one per line, switching
 * styles between each label and its value.
 */
using System.Collections.Generic;
using System.IO;
using JetBrains.Annotations;
using BriviNex.BaseLib.Diagnostics;
using BriviNex.BaseLib.Forms.Common;
using BriviNex.BaseLib.Media;
using BriviNex.BaseLib.Presentation.Design.Utilities;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel.Toolbox
{
    internal class ToolboxItemNodeContent : ContentObject<ToolboxItemNode>
    {
        #region Construction

        public ToolboxItemNodeContent([NotNull] ToolboxItemNode toolboxItemNode)
            : base(Check.PassThroughNonNull(toolboxItemNode, nameof(toolboxItemNode)))
        {
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Each line is a label in LabelStyle followed by its value. Name, namespace and assembly
        /// name use CodeStyle, and the rest use DataStyle. Missing values become empty strings, so
        /// every label still gets a line.
        /// </summary>
        [NotNull]
        public static string GetRichText([NotNull] ToolboxItemNode toolboxItemNode,
            [NotNull] PresentationScheme presentationScheme)
        {
            using (var builder = new RichTextBuilder())
            {
                builder
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_NameLabel)
                        .SetStyle(presentationScheme.CodeStyle).AppendTextLine(toolboxItemNode.ToString())
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_NamespaceLabel)
                        .SetStyle(presentationScheme.CodeStyle).AppendTextLine(toolboxItemNode.ToolboxItem.GetItemTypeNamespace() ?? "")
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_AssemblyNameLabel)
                        .SetStyle(presentationScheme.CodeStyle).AppendTextLine(toolboxItemNode.ToolboxItem.AssemblyName?.Name ?? "")
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_LanguageLabel);
                // An empty or missing culture name is shown as the resource's empty-language text
                // rather than left blank.
                var cultureName = toolboxItemNode.ToolboxItem.AssemblyName?.CultureName;
                builder
                        .SetStyle(presentationScheme.DataStyle).AppendTextLine(string.IsNullOrEmpty(cultureName) ? Resource1.ToolboxItemNodeContent_EmptyLanguage : cultureName)
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_VersionLabel)
                        .SetStyle(presentationScheme.DataStyle).AppendTextLine(toolboxItemNode.ToolboxItem.Version ?? "")
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_CompanyLabel)
                        .SetStyle(presentationScheme.DataStyle).AppendTextLine(toolboxItemNode.ToolboxItem.Company ?? "")
                    .SetStyle(presentationScheme.LabelStyle).AppendText(Resource1.ToolboxItemNodeContent_DirectoryLabel);
                // The directory prefers the item type's original assembly location; for example, a
                // location of C:\Lib\A.dll yields C:\Lib. Without such a location, the assembly's
                // CodeBase URL is converted instead.
                var originalAssemblyLocation = toolboxItemNode.ToolboxItem.GetItemTypeOriginalAssemblyLocation();
                string directory = null;
                if (originalAssemblyLocation == null)
                {
                    var codeBase = toolboxItemNode.ToolboxItem.AssemblyName?.CodeBase;
                    if (codeBase != null)
                    {
                        directory = ConvertCodeBaseToDirectory(codeBase);
                    }
                }
                else
                {
                    directory = new FileInfo(originalAssemblyLocation).DirectoryName;
                }

                // With no AssemblyName the directory line is blank. With an assembly but no
                // directory found, the GAC resource text is shown. A CodeBase that cannot be
                // converted gives an empty string rather than the GAC text, because
                // ConvertCodeBaseToDirectory maps null to empty.
                builder
                        .SetStyle(presentationScheme.DataStyle).AppendTextLine(
                            (toolboxItemNode.ToolboxItem.AssemblyName == null)
                            ? ""
                            : (directory ?? Resource1.ToolboxItemNodeContent_Directory_GAC)
                        );
                return builder.ToString();
            }
        }

        #endregion

        #region IContent implementation

        /// <summary>
        /// A new set is returned on each read, so a caller that changes it does not affect later
        /// reads.
        /// </summary>
        public override ISet<string> MediaTypes
        {
            get { return new HashSet<string> {"application/rtf"}; }
        }

        /// <summary>
        /// Any media type other than RTF yields null. A rendering that is not a PresentationScheme,
        /// including null, falls back to PresentationScheme.Default.
        /// </summary>
        public override object GetMedia(string mediaType, object rendering)
        {
            switch (mediaType)
            {
                case "application/rtf":
                    return GetRichText(Data, rendering as PresentationScheme ?? PresentationScheme.Default);
            }
            return null;
        }

        #endregion

        #region Private static methods

        [NotNull]
        private static string ConvertCodeBaseToDirectory([NotNull] string codeBase)
        {
            return FileUrlUtilities.ConvertFileUrlToDirectory(codeBase) ?? "";
        }

        #endregion
    }
}
