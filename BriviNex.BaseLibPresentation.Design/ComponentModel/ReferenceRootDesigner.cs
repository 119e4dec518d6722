using System.ComponentModel.Design;

namespace BriviNex.BaseLib.Presentation.Design.ComponentModel
{
    /// <summary>
    /// The root designer of a named reference, e.g. the one that stands for the XAML root in the
    /// temporary designer host: the WPF designer shows the root, so this one has no view.
    /// </summary>
    public class ReferenceRootDesigner : ComponentDesigner, IRootDesigner
    {
        public ViewTechnology[] SupportedTechnologies => new ViewTechnology[0];

        public object GetView(ViewTechnology technology)
        {
            return null;
        }
    }
}
