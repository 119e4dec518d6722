using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using JetBrains.Annotations;
using BriviNex.BaseLib.Browsing;

namespace BriviNex.BaseLib.Composition
{
    /// <summary>
    /// How the nodes of a browsed tree are shown: text, icon and a description. Each method
    /// returns null for a node that the presentation does not know.
    /// </summary>
    public interface INodePresentation
    {
        [CanBeNull]
        string GetText([NotNull] object node);

        [CanBeNull]
        Icon GetIcon([NotNull] object node);

        /// <returns>The description, e.g. an <see cref="Media.IContent"/>; null when there is none.</returns>
        [CanBeNull]
        object GetContent([NotNull] object node);
    }

    /// <summary>
    /// Asks its presentations in the order added; the first answer counts.
    /// </summary>
    public class CompositeNodePresentation : INodePresentation
    {
        [NotNull] private readonly List<INodePresentation> _presentations = new List<INodePresentation>();

        public void Add([NotNull] INodePresentation presentation)
        {
            _presentations.Add(presentation);
        }

        public string GetText(object node)
        {
            return _presentations.Select(presentation => presentation.GetText(node)).FirstOrDefault(text => text != null);
        }

        public Icon GetIcon(object node)
        {
            return _presentations.Select(presentation => presentation.GetIcon(node)).FirstOrDefault(icon => icon != null);
        }

        public object GetContent(object node)
        {
            return _presentations.Select(presentation => presentation.GetContent(node)).FirstOrDefault(content => content != null);
        }
    }

    /// <summary>
    /// Presents the root of a tree with a name and an icon.
    /// </summary>
    public class RootNodePresentation : INodePresentation
    {
        [CanBeNull] private readonly Icon _icon;
        [NotNull] private readonly string _rootName;

        public RootNodePresentation([CanBeNull] Icon icon, [NotNull] string rootName)
        {
            _icon = icon;
            _rootName = rootName;
        }

        public string GetText(object node)
        {
            return node is RootBrowseNode ? _rootName : null;
        }

        public Icon GetIcon(object node)
        {
            return node is RootBrowseNode ? _icon : null;
        }

        public object GetContent(object node)
        {
            return null;
        }
    }
}
