using System.ComponentModel;

namespace BriviNex.BaseLib.ComponentModel.Referencing.Internal
{
    /// <summary>
    /// Converts between the components of a type (e.g. the connectivities of a designed window)
    /// and their names, as the reference service or container of the context knows them; the
    /// standard values are those components.
    /// </summary>
    public class AutoExtensibleComponentReferenceConverter<T> : ReferenceConverter
    {
        public AutoExtensibleComponentReferenceConverter()
            : base(typeof(T))
        {
        }
    }
}
