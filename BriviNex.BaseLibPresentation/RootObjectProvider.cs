using System.Xaml;
using JetBrains.Annotations;

namespace BriviNex.BaseLib.Presentation
{
    /// <summary>
    /// Gives the root object of a XAML tree.
    /// </summary>
    public class RootObjectProvider : IRootObjectProvider
    {
        public RootObjectProvider([CanBeNull] object rootObject)
        {
            RootObject = rootObject;
        }

        public object RootObject { get; }
    }
}
